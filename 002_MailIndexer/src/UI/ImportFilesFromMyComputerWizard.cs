/*
 * Finds the mail container files on this computer and hands them to an embedded import control.
 * Step one is a checked list of the search locations of the configuration section
 * SearchLocationsSection (App.config), grouped by their group, with environment variables in their
 * paths expanded; only locations whose folder exists are listed. Next searches the ticked
 * locations with MailFilesFinder and shows the import control, Back shows the list again. The
 * control's project and file events are re-raised here, and its finished or cancelled events set
 * DialogResult, which closes the dialog (as in ImportFilesFromAttachedDrivesDialog).
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;

namespace MailIndexer.UI
{
    public class ImportFilesFromMyComputerWizard : Form
    {
        private ImportFilesControl importFilesControl1;
        private Panel panelStep1;
        private ListView listViewLocations;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Panel panel2;
        private CheckBox checkBoxSelectAll;
        private Label labelSelectLocations;
        private Panel panel1;
        private Button buttonNext;
        private Button buttonCancel;

        public event EventHandler<ProjectAddedEventArgs> ProjectAdded;
        public event EventHandler<FileAddedEventArgs> FileAdded;

        public ImportFilesFromMyComputerWizard()
        {
            InitializeComponent();
            importFilesControl1.ProjectAdded += (s, e) => { if (ProjectAdded != null) ProjectAdded(this, e); };
            importFilesControl1.FileAdded += (s, e) => { if (FileAdded != null) FileAdded(this, e); };
            importFilesControl1.ImportFilesFinished += (s, e) => DialogResult = DialogResult.OK;
            importFilesControl1.ImportFilesCanceled += (s, e) => DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The configured locations whose folder exists, paths expanded; none when the section is
        /// missing.
        /// </summary>
        static List<SearchLocation> GetSearchLocations()
        {
            var result = new List<SearchLocation>();
            var section = ConfigurationManager.GetSection(SearchLocationsSection.SectionName) as SearchLocationsSection;
            if (section == null)
                return result;
            foreach (SearchLocationElement el in section.SearchLocations)
            {
                var path = Environment.ExpandEnvironmentVariables(el.Path);
                if (Directory.Exists(path))
                    result.Add(new SearchLocation { Name = el.Name, Group = el.Group, Path = path });
            }
            return result;
        }

        private void bindLocationsGroup()
        {
            listViewLocations.Items.Clear();
            listViewLocations.Groups.Clear();
            foreach (var location in GetSearchLocations())
            {
                var group = listViewLocations.Groups.Cast<ListViewGroup>().FirstOrDefault(g => g.Header == location.Group)
                    ?? listViewLocations.Groups.Add(location.Group, location.Group);
                var lvi = listViewLocations.Items.Add(new ListViewItem(new[] { location.Name, location.Path }, group));
                lvi.Checked = true;
                lvi.Tag = location;
            }
            checkBoxSelectAll.Checked = true;
            showStep1();
        }

        private void showStep1()
        {
            panelStep1.Visible = true;
            importFilesControl1.Visible = false;
        }

        private void checkBoxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in listViewLocations.Items)
                lvi.Checked = checkBoxSelectAll.Checked;
        }

        /// <summary>
        /// Merges the container files of every ticked location, each file once.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            var allFinfs = new List<FileInfo>();
            foreach (ListViewItem lvi in listViewLocations.Items)
            {
                if (!lvi.Checked)
                    continue;
                try
                {
                    foreach (var fi in MailFilesFinder.SearchLocation(((SearchLocation)lvi.Tag).Path, Project.ContainerExts, true))
                    {
                        if (!allFinfs.Exists(y => y.FullName == fi.FullName))
                            allFinfs.Add(fi);
                    }
                }
                catch (ArgumentException)
                {
                }
            }

            importFilesControl1.FileInfos = CheckedFileInfo.FromFileInfos(allFinfs);
            importFilesControl1.DataBind();

            panelStep1.Visible = false;
            importFilesControl1.Visible = true;
        }

        private void importFilesControl1_BackButtonClicked(object sender, EventArgs e)
        {
            showStep1();
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            bindLocationsGroup();
            return base.ShowDialog(owner);
        }

        public void Localize()
        {
            columnHeader1.Text = Localizer.Name;
            columnHeader2.Text = Localizer.Path;
            checkBoxSelectAll.Text = Localizer.Select_All;
            labelSelectLocations.Text = Localizer.Select_the_locations_you_want_to_search_;
            buttonNext.Text = Localizer.Next;
            buttonCancel.Text = Localizer.Cancel;
            Text = Localizer.Import_Files_From_this_Computer;

            importFilesControl1.Localize();
        }

        private void InitializeComponent()
        {
            panelStep1 = new Panel();
            listViewLocations = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            panel2 = new Panel();
            checkBoxSelectAll = new CheckBox();
            labelSelectLocations = new Label();
            panel1 = new Panel();
            buttonNext = new Button();
            buttonCancel = new Button();
            importFilesControl1 = new ImportFilesControl();
            panelStep1.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panelStep1
            // 
            panelStep1.Controls.Add(listViewLocations);
            panelStep1.Controls.Add(panel2);
            panelStep1.Controls.Add(panel1);
            panelStep1.Dock = DockStyle.Fill;
            panelStep1.Name = "panelStep1";
            // 
            // listViewLocations
            // 
            listViewLocations.CheckBoxes = true;
            listViewLocations.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2 });
            listViewLocations.Dock = DockStyle.Fill;
            listViewLocations.GridLines = true;
            listViewLocations.Name = "listViewLocations";
            listViewLocations.TabIndex = 1;
            listViewLocations.View = View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Name";
            columnHeader1.Width = 180;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Path";
            columnHeader2.Width = 430;
            // 
            // panel2
            // 
            panel2.Controls.Add(checkBoxSelectAll);
            panel2.Controls.Add(labelSelectLocations);
            panel2.Dock = DockStyle.Top;
            panel2.Name = "panel2";
            panel2.Size = new Size(636, 44);
            // 
            // checkBoxSelectAll
            // 
            checkBoxSelectAll.AutoSize = true;
            checkBoxSelectAll.Location = new Point(6, 21);
            checkBoxSelectAll.Name = "checkBoxSelectAll";
            checkBoxSelectAll.Text = "Select All";
            checkBoxSelectAll.CheckedChanged += checkBoxSelectAll_CheckedChanged;
            // 
            // labelSelectLocations
            // 
            labelSelectLocations.AutoSize = true;
            labelSelectLocations.Location = new Point(3, 4);
            labelSelectLocations.Name = "labelSelectLocations";
            labelSelectLocations.Text = "Select the locations you want to search.";
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonNext);
            panel1.Controls.Add(buttonCancel);
            panel1.Dock = DockStyle.Bottom;
            panel1.Name = "panel1";
            panel1.Size = new Size(636, 50);
            // 
            // buttonNext
            // 
            buttonNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonNext.Location = new Point(477, 24);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(75, 23);
            buttonNext.TabIndex = 2;
            buttonNext.Text = "Next";
            buttonNext.Click += buttonNext_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(558, 24);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            // 
            // importFilesControl1
            // 
            importFilesControl1.Dock = DockStyle.Fill;
            importFilesControl1.Name = "importFilesControl1";
            importFilesControl1.TabIndex = 0;
            importFilesControl1.BackButtonClicked += importFilesControl1_BackButtonClicked;
            // 
            // ImportFilesFromMyComputerWizard
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(636, 454);
            ControlBox = false;
            Controls.Add(importFilesControl1);
            Controls.Add(panelStep1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImportFilesFromMyComputerWizard";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import Files From this Computer";
            panelStep1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
