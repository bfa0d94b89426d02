/*
 * Lets the user tick files and add them either to a newly created project or to one chosen from
 * ProjectManager's projects, reporting progress through events. The host sets FileInfos and then
 * calls DataBind, which fills the list view, sets Select All and loads the project combo box. OK
 * creates the project if needed, adds each ticked path and raises ProjectAdded, FileAdded and
 * ImportFilesFinished. Back first copies tick states into the CheckedFileInfo objects, so a later
 * FileInfos assignment can carry them over.
 */
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace MailIndexer.UI
{
    public partial class ImportFilesControl : UserControl
    {
        List<CheckedFileInfo> _fileInfos;
        public List<CheckedFileInfo> FileInfos
        {
            get
            {
                return _fileInfos;
            }
            // When a list already exists, each incoming entry whose full path matches an old one
            // takes the old tick state, so choices survive going back. Unmatched entries keep
            // their own Checked value. SingleOrDefault throws if the old list holds the same path
            // twice.
            set
            {
                if (_fileInfos != null)
                {
                    value.ForEach(x =>
                   {
                       var fi = _fileInfos.SingleOrDefault(y => y.FileInfo.FullName == x.FileInfo.FullName);
                       if (fi != null)
                       {
                           x.Checked = fi.Checked;
                       }
                   });
                    _fileInfos = value;
                }
                else
                {
                    _fileInfos = value;
                }
            }
        }

        public event EventHandler ImportFilesFinished;
        public event EventHandler ImportFilesCanceled;
        public event EventHandler BackButtonClicked;
        public event EventHandler<ProjectAddedEventArgs> ProjectAdded;
        public event EventHandler<FileAddedEventArgs> FileAdded;
        public ImportFilesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expects FileInfos to be set first. For example, files ticked true, true, false give
        /// allChecked = true &amp; true &amp; false = false, so Select All starts unticked.
        /// </summary>
        public void DataBind()
        {
            this.listViewFiles.Items.Clear();
            this.textBoxNewProject.Clear();

            bool allChecked = true;

            foreach (var item in this.FileInfos)
            {
                var lvi = this.listViewFiles.Items.Add(new ListViewItem(new[] { item.FileInfo.FullName }));
                // The assignment ticks the item, and its value is ANDed into allChecked. An empty
                // list leaves allChecked true.
                allChecked &= lvi.Checked = item.Checked;
            }

            // The box only shows the ticks set above: its change handler, which writes its value
            // into every list item, is taken off meanwhile.
            this.checkBoxSelectAllFiles.CheckedChanged -= checkBoxSelectAllFiles_CheckedChanged;
            this.checkBoxSelectAllFiles.Checked = allChecked;
            this.checkBoxSelectAllFiles.CheckedChanged += checkBoxSelectAllFiles_CheckedChanged;

            bindProjects();

            this.comboBoxExistingProjects.Enabled = this.radioButtonSelectProject.Checked;
            this.textBoxNewProject.Enabled = this.radioButtonCreateNewProject.Checked;
        }

        /// <summary>
        /// Overwrites every item's tick with the box's state.
        /// </summary>
        private void checkBoxSelectAllFiles_CheckedChanged(object sender, EventArgs e)
        {
            foreach (object item in this.listViewFiles.Items)
            {
                (item as ListViewItem).Checked = this.checkBoxSelectAllFiles.Checked;
            }
        }

        /// <summary>
        /// Binds a copy of ProjectManager.Instance.Projects, showing ProjectName with Uid as the
        /// value.
        /// </summary>
        private void bindProjects()
        {
            this.comboBoxExistingProjects.DisplayMember = "ProjectName";
            this.comboBoxExistingProjects.ValueMember = "Uid";
            
            var projects = new List<Project>();
            projects.AddRange(ProjectManager.Instance.Projects);

            comboBoxExistingProjects.DataSource = projects;

            // With no projects, the existing-project option is disabled and the new-project option
            // is forced on.
            if (projects == null || projects.Count <= 0)
            {
                this.radioButtonSelectProject.Enabled = false;
                this.radioButtonCreateNewProject.Checked = true;
                this.radioButtonSelectProject.Checked = false;
            }
            else
            {
                this.radioButtonSelectProject.Enabled = true;
            }
        }

        /// <summary>
        /// Both radio handlers do the same thing: only the input of the checked option stays
        /// enabled.
        /// </summary>
        private void radioButtonCreateNewProject_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxExistingProjects.Enabled = this.radioButtonSelectProject.Checked;
            this.textBoxNewProject.Enabled = this.radioButtonCreateNewProject.Checked;
        }

        private void radioButtonSelectProject_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxExistingProjects.Enabled = this.radioButtonSelectProject.Checked;
            this.textBoxNewProject.Enabled = this.radioButtonCreateNewProject.Checked;
        }

        /// <summary>
        /// New-project checks run in order: empty name, then a name that matches an existing one
        /// after trimming and lower-casing (" Mail " matches "mail"), then
        /// Project.ValidateProjectName. Any failure shows an error and returns before anything is
        /// created.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.radioButtonCreateNewProject.Checked)
            {
                if (string.IsNullOrWhiteSpace(this.textBoxNewProject.Text))
                {
                    XtraMessageBox.Show(Localizer.Project_name_should_not_be_empty_, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (ProjectManager.Instance.Projects.Any(x => x.ProjectName.Trim().ToLower() == this.textBoxNewProject.Text.Trim().ToLower()))
                {
                    XtraMessageBox.Show(Localizer.Project_with_the_same_name_already_exists_, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (Project.ValidateProjectName(this.textBoxNewProject.Text))
                {
                    var project = ProjectManager.Instance.CreateIndexingProject(this.textBoxNewProject.Text);
                    // ProjectAdded fires before any FileAdded, so listeners know the project
                    // first.
                    if (ProjectAdded != null)
                    {
                        ProjectAdded(this, new ProjectAddedEventArgs { Project = project });
                    }

                    foreach (object item in this.listViewFiles.Items)
                    {
                        var lvi = item as ListViewItem;
                        if (lvi.Checked)
                        {
                            // The path is read back from the first subitem text, which DataBind
                            // filled with FileInfo.FullName. A path that is not a file is refused
                            // with FromPath's message, and the other ticked files are still added.
                            try
                            {
                                var resource = ProjectManager.Instance.AddFileToProject(project.Uid, lvi.SubItems[0].Text);
                                if (FileAdded != null)
                                {
                                    FileAdded(this, new FileAddedEventArgs { Parent = null, Project = project, Resource = resource });
                                }
                            }
                            catch (ArgumentException ex)
                            {
                                XtraMessageBox.Show(ex.Message, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show(this, Localizer.Project_name_should_not_be_empty_ + " " + Localizer.Project_name_can_contain_letters__digit + " " + Localizer.Project_name_length_is_limitted_to_256_chars, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                foreach (object item in this.listViewFiles.Items)
                {
                    var lvi = item as ListViewItem;
                    if (lvi.Checked)
                    {
                        var project = this.comboBoxExistingProjects.SelectedItem as Project;
                        // A file the project already holds throws
                        // ResourceAlreadyExistsInProjectException. It is swallowed, so no
                        // FileAdded is raised for that file and the remaining ticked files are
                        // still added. A path that is not a file is refused as above.
                        try
                        {
                            var resource = ProjectManager.Instance.AddFileToProject(project.Uid, lvi.SubItems[0].Text);
                            if (FileAdded != null)
                            {
                                FileAdded(this, new FileAddedEventArgs { Parent = null, Project = project, Resource = resource });
                            }
                        }
                        catch (ResourceAlreadyExistsInProjectException)
                        {

                        }
                        catch (ArgumentException ex)
                        {
                            XtraMessageBox.Show(ex.Message, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                    }
                }
            }

            // Raised after either branch completes, even when no file was ticked.
            if (ImportFilesFinished != null)
            {
                ImportFilesFinished(this, e);
            }
        }

        private void buttonCancel2_Click(object sender, EventArgs e)
        {
            if (this.ImportFilesCanceled != null)
            {
                this.ImportFilesCanceled(this, e);
            }
        }

        public void Localize()
        {
            this.columnHeader4.Text = Localizer.Path;
            this.buttonCancel2.Text = Localizer.Cancel;
            this.buttonOK.Text = Localizer.OK;
            this.radioButtonSelectProject.Text = Localizer.Add_to_Existing_Project;
            this.radioButtonCreateNewProject.Text = Localizer.Create_New_Project;
            this.checkBoxSelectAllFiles.Text = Localizer.Select_All;
            this.labelSelectFiles.Text = Localizer.Select_files_to_import_to_the_project;
            this.buttonPrevious.Text = Localizer.Back;
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            // Tick states are written back into _fileInfos by matching the path. Single throws if
            // a path is missing from the list or appears twice.
            foreach (ListViewItem item in this.listViewFiles.Items)
            {
                var cfi = this._fileInfos.Single(x => x.FileInfo.FullName == item.SubItems[0].Text);
                cfi.Checked = item.Checked;
            }

            if (this.BackButtonClicked != null)
            {
                this.BackButtonClicked(this, new EventArgs());
            }
        }
    }


    public class CheckedFileInfo
    {
        public FileInfo FileInfo { get; set; }
        public bool Checked { get; set; }

        /// <summary>
        /// Every file starts ticked.
        /// </summary>
        public static List<CheckedFileInfo> FromFileInfos(List<FileInfo> fileInfos)
        {
            List<CheckedFileInfo> checkedFileInfos = new List<CheckedFileInfo>();
            fileInfos.ForEach(x => checkedFileInfos.Add(new CheckedFileInfo { Checked = true, FileInfo = x}));
            return checkedFileInfos;
        }
    }
}
