/*
 * Finds the mail container files on this computer and hands them to an embedded import control.
 * Step one is a checked list of the search locations of the configuration section
 * SearchLocationsSection (App.config), grouped by their group, with environment variables in their
 * paths expanded; only locations whose folder exists are listed. Next searches the ticked
 * locations with MailFilesFinder and shows the import control, Back shows the list again (the
 * steps are ImportFilesStepsForm's).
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
    /// <summary>
    /// Fills step one of the import steps with the configured search locations and supplies the
    /// files that Next passes on. Each row keeps its SearchLocation in Tag, and FindFiles reads
    /// that back to get the expanded path to search. ShowDialog rebuilds the list before every
    /// opening, so ticks from an earlier opening are not kept. The captions keep their designer
    /// texts until Localize runs.
    /// </summary>
    public class ImportFilesFromMyComputerWizard : ImportFilesStepsForm
    {
        private ListView listViewLocations;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Panel panel2;
        private CheckBox checkBoxSelectAll;
        private Label labelSelectLocations;

        public ImportFilesFromMyComputerWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The configured locations whose folder exists, paths expanded; none when the section is
        /// missing.
        /// </summary>
        static List<SearchLocation> GetSearchLocations()
        {
            var result = new List<SearchLocation>();
            // A missing section is not an error: the list is simply empty.
            var section = ConfigurationManager.GetSection(SearchLocationsSection.SectionName) as SearchLocationsSection;
            if (section == null)
                return result;
            foreach (SearchLocationElement el in section.SearchLocations)
            {
                // Paths are expanded before the existence test, so a location like one under a
                // user profile variable is checked and stored in its expanded form.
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
                // Groups are looked up by header, so locations sharing a group string share one
                // ListView group in the order first met.
                var group = listViewLocations.Groups.Cast<ListViewGroup>().FirstOrDefault(g => g.Header == location.Group)
                    ?? listViewLocations.Groups.Add(location.Group, location.Group);
                var lvi = listViewLocations.Items.Add(new ListViewItem(new[] { location.Name, location.Path }, group));
                lvi.Checked = true;
                lvi.Tag = location;
            }
            // If the box was already ticked this raises no CheckedChanged; the rows are ticked
            // above either way.
            checkBoxSelectAll.Checked = true;
            showStep1();
        }

        private void checkBoxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Follows the box both ways, so unticking it clears every row, even rows the user
            // ticked one by one.
            foreach (ListViewItem lvi in listViewLocations.Items)
                lvi.Checked = checkBoxSelectAll.Checked;
        }

        /// <summary>
        /// Merges the container files of every ticked location, each file once.
        /// </summary>
        protected override List<FileInfo> FindFiles()
        {
            var allFiles = new List<FileInfo>();
            foreach (ListViewItem lvi in listViewLocations.Items)
            {
                if (!lvi.Checked)
                    continue;
                // SearchLocation throws ArgumentException when the folder is gone by now (it
                // existed at listing time); that location is then skipped and the others still
                // searched.
                try
                {
                    foreach (var fi in MailFilesFinder.SearchLocation(((SearchLocation)lvi.Tag).Path, Project.ContainerExts, true))
                    {
                        // Overlapping locations, such as one folder nested in another, return the
                        // same file twice. Matching on FullName keeps the first, at the cost of a
                        // linear scan per file.
                        if (!allFiles.Exists(y => y.FullName == fi.FullName))
                            allFiles.Add(fi);
                    }
                }
                catch (ArgumentException)
                {
                }
            }
            return allFiles;
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // Because this hides rather than overrides Form.ShowDialog, a call made through a Form
            // reference skips the rebuild and shows a stale or empty list.
            bindLocationsGroup();
            return base.ShowDialog(owner);
        }

        public void Localize()
        {
            columnHeader1.Text = Localizer.Name;
            columnHeader2.Text = Localizer.Path;
            checkBoxSelectAll.Text = Localizer.Select_All;
            labelSelectLocations.Text = Localizer.Select_the_locations_you_want_to_search_;
            Text = Localizer.Import_Files_From_this_Computer;
            LocalizeSteps();
        }

        private void InitializeComponent()
        {
            listViewLocations = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            panel2 = new Panel();
            checkBoxSelectAll = new CheckBox();
            labelSelectLocations = new Label();
            panelStep1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // panelStep1
            // 
            panelStep1.Controls.Add(listViewLocations);
            panelStep1.Controls.Add(panel2);
            panelStep1.Controls.Add(panel1);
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
            // ImportFilesFromMyComputerWizard
            // 
            Name = "ImportFilesFromMyComputerWizard";
            Text = "Import Files From this Computer";
            panelStep1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
