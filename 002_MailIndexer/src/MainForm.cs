/*
 * The main window: the projects tree on the left, the advanced search and its results on the right.
 */
using System.Windows.Forms;

namespace MailIndexer
{
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = Localizer.Index_Emails;
            ClientSize = new System.Drawing.Size(1100, 700);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
