/*
 * The program's start: creates the main window and runs the message loop until it is closed.
 */
using System;
using System.Windows.Forms;

namespace MailIndexer
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
