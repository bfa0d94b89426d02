/*
 * The program's start: loads the projects file (a damaged one is replaced only when the user says
 * so), then creates the main window, handing it the files that the shell asked the program to open,
 * and runs the message loop until it is closed.
 */
using System;
using System.Windows.Forms;
using MailIndexer.ProjectManagement;

namespace MailIndexer
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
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
            Application.Run(new MainForm(args));
        }
    }
}
