/*
 * Lets the user gather mail files by hand (Add File opens a file dialog, Remove drops the selected
 * rows) or receives the files the program was asked to open, then hands them to an embedded import
 * control. A .msg or .eml file is not listed: the user is told to add its folder from the projects
 * tree instead. Next shows the import control with every listed file ticked, Back shows the list
 * again (the steps are ImportFilesStepsForm's).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;

namespace MailIndexer.UI
{
    public class ImportSelectedFilesDialog : ImportFilesStepsForm
    {
        private ListView listViewFiles;
        private ColumnHeader columnHeader1;
        private Label labelSelectFiles;
        private Button buttonAddFile;
        private Button buttonRemove;
        private OpenFileDialog openFileDialog1;

        public ImportSelectedFilesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the dialog with an empty list.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            return ShowDialog(owner, new string[0]);
        }

        /// <summary>
        /// Opens the dialog with the given files listed.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, ICollection<string> paths)
        {
            listViewFiles.Items.Clear();
            AddFiles(paths);
            showStep1();
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Lists each path not listed yet; a .msg or .eml file is answered with a message instead.
        /// </summary>
        public void AddFiles(ICollection<string> paths)
        {
            foreach (var path in paths)
            {
                var fullPath = Path.GetFullPath(path);
                var ext = Path.GetExtension(fullPath).ToLower();
                if (ext == ".msg" || ext == ".eml")
                {
                    MessageBox.Show(this, string.Format(Localizer.To_add_a_message_file_to_the_project_return, Localizer.Indexing_projects),
                        Localizer.Adding_individual_messages, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    continue;
                }
                if (!listViewFiles.Items.Cast<ListViewItem>().Any(x => x.Text == fullPath))
                    listViewFiles.Items.Add(fullPath);
            }
        }

        private void buttonAddFile_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                AddFiles(openFileDialog1.FileNames);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            foreach (var lvi in listViewFiles.SelectedItems.Cast<ListViewItem>().ToList())
                listViewFiles.Items.Remove(lvi);
        }

        protected override List<FileInfo> FindFiles()
        {
            return listViewFiles.Items.Cast<ListViewItem>().Select(x => new FileInfo(x.Text)).ToList();
        }

        public void Localize()
        {
            columnHeader1.Text = Localizer.Path;
            labelSelectFiles.Text = Localizer.Select_mail_files_to_add_to_indexing_project;
            buttonAddFile.Text = Localizer.Add_File;
            buttonRemove.Text = Localizer.Remove;
            openFileDialog1.Filter = Localizer.IndexingProjectsTree_openFileDialog1_Filter;
            Text = Localizer.Import_Selected_Files;
            LocalizeSteps();
        }

        private void InitializeComponent()
        {
            listViewFiles = new ListView();
            columnHeader1 = new ColumnHeader();
            labelSelectFiles = new Label();
            buttonAddFile = new Button();
            buttonRemove = new Button();
            openFileDialog1 = new OpenFileDialog();
            panelStep1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panelStep1
            // 
            panelStep1.Controls.Add(listViewFiles);
            panelStep1.Controls.Add(labelSelectFiles);
            panelStep1.Controls.Add(panel1);
            // 
            // listViewFiles
            // 
            listViewFiles.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
            listViewFiles.Dock = DockStyle.Fill;
            listViewFiles.FullRowSelect = true;
            listViewFiles.GridLines = true;
            listViewFiles.Name = "listViewFiles";
            listViewFiles.TabIndex = 1;
            listViewFiles.View = View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Path";
            columnHeader1.Width = 610;
            // 
            // labelSelectFiles
            // 
            labelSelectFiles.Dock = DockStyle.Top;
            labelSelectFiles.Name = "labelSelectFiles";
            labelSelectFiles.Padding = new Padding(3, 4, 0, 0);
            labelSelectFiles.Size = new Size(636, 24);
            labelSelectFiles.Text = "Select mail files to add to indexing project";
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonAddFile);
            panel1.Controls.Add(buttonRemove);
            // 
            // buttonAddFile
            // 
            buttonAddFile.Location = new Point(3, 24);
            buttonAddFile.Name = "buttonAddFile";
            buttonAddFile.Size = new Size(75, 23);
            buttonAddFile.TabIndex = 0;
            buttonAddFile.Text = "Add File";
            buttonAddFile.Click += buttonAddFile_Click;
            // 
            // buttonRemove
            // 
            buttonRemove.Location = new Point(84, 24);
            buttonRemove.Name = "buttonRemove";
            buttonRemove.Size = new Size(75, 23);
            buttonRemove.TabIndex = 1;
            buttonRemove.Text = "Remove";
            buttonRemove.Click += buttonRemove_Click;
            // 
            // openFileDialog1
            // 
            openFileDialog1.Filter = "Mail files (*.pst, *.ost, *.mbox, *.mht)|*.pst; *.ost; *.mbox; *.mht|All files|*.*";
            openFileDialog1.Multiselect = true;
            // 
            // ImportSelectedFilesDialog
            // 
            Name = "ImportSelectedFilesDialog";
            Text = "Import Selected Files";
            panelStep1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
