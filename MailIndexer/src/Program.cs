/*
 * The program's start: loads the projects file (a damaged one is replaced only when the user says
 * so), then creates the main window, handing it the files that the shell asked the program to open,
 * has its controls fill their captions from Localizer, and runs the message loop until it is closed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using MailIndexer.ProjectManagement;

namespace MailIndexer
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            UseArrayCopyForLuceneUnderMono();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                ProjectManager.Instance.LoadProjects();
            }
            catch (UnableToLoadProjectsFileException ex)
            {
                if (MessageBox.Show(ex.Message, Localizer.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
                    return;
                ProjectManager.Instance.NewProjects();
            }
            var mainForm = new MainForm(args);
            Zaltenor.Toys.LocalizerContext.Update();
            Application.Run(mainForm);
        }

        /// <summary>
        /// Mono's Buffer.MemoryCopy gets short overlapping copies wrong, and Lucene.Net copies arrays
        /// through it on .NET Framework, so the terms of a large index are written corrupt (or never
        /// finish). Under Mono, Lucene's array copies are pointed at Array.Copy instead.
        /// </summary>
        internal static void UseArrayCopyForLuceneUnderMono()
        {
            if (Type.GetType("Mono.Runtime") == null)
                return;
            var lucene = typeof(Lucene.Net.Index.IndexWriter).Assembly;
            foreach (Type type in new[] { typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
                typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(char), typeof(bool) })
            {
                var copier = lucene.GetType("Lucene.Net.Support.Arrays+ArrayCopier`1").MakeGenericType(type)
                    .GetField("Default", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                copier.SetValue(null, Activator.CreateInstance(lucene.GetType("Lucene.Net.Support.Arrays+SystemArrayCopyArrayCopier`1").MakeGenericType(type), true));
            }
        }
    }
}
