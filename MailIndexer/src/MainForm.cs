/*
 * The main window: the projects tree on the left, the advanced search and its results on the right.
 * The node focused in the tree is the scope of a search: a project's index, a file or folder of it,
 * or a mail folder with or without its subfolders. The window starts the background indexing when
 * it is shown and stops it when it closes, and writes the top terms report of a project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lucene.Net.Index;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.Search;
using MailIndexer.UI;

namespace MailIndexer
{
    public class MainForm : Form, ISettings
    {
        /// <summary>
        /// The most messages that one search lists.
        /// </summary>
        public static int MaxMailsToReturn = 1000;

        internal readonly IndexingProjectsTree ProjectsTree;
        internal readonly QueryForm QueryForm;
        internal readonly ListView Results;
        private readonly SearcherEx _searcher = new SearcherEx { MaxMailsToReturn = MaxMailsToReturn };
        private readonly string[] _filesToOpen;

        /// <summary>
        /// The query of the last Find, run again when the subfolder toggle changes.
        /// </summary>
        private Group _shownSearch;

        public string Folder_Path { get; set; }

        public MainForm(params string[] filesToOpen)
        {
            _filesToOpen = filesToOpen;
            Text = Localizer.Index_Emails;
            ClientSize = new System.Drawing.Size(1200, 760);
            StartPosition = FormStartPosition.CenterScreen;

            ProjectsTree = new IndexingProjectsTree { Dock = DockStyle.Fill, Settings = this };
            ProjectsTree.ErrorReportItemClicked += ProjectsTreeOnErrorReportItemClicked;
            ProjectsTree.DisplaySearchSubFoldersChanged += (sender, e) =>
            {
                if (_shownSearch != null)
                    RunSearch();
            };

            QueryForm = new QueryForm { Dock = DockStyle.Fill };
            QueryForm.QuerySearch += (sender, e) =>
            {
                _shownSearch = e.RootGroup;
                RunSearch();
            };
            _searcher.LuceneQueryReady += (sender, e) => QueryForm.LuceneQuery = e.Query;

            Results = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            foreach (string column in new[] { Localizer.Sender, Localizer.Recipients, Localizer.CCRecipients, Localizer.BCCRecipients,
                Localizer.SubmitTime, Localizer.DeliveryTime, Localizer.File, Localizer.Message_ID })
            {
                Results.Columns.Add(column, 95);
            }

            var searchSplit = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            searchSplit.Panel1.Controls.Add(QueryForm);
            searchSplit.Panel2.Controls.Add(Results);
            var mainSplit = new SplitContainer { Dock = DockStyle.Fill };
            mainSplit.Panel1.Controls.Add(ProjectsTree);
            mainSplit.Panel2.Controls.Add(searchSplit);

            var menu = new MenuStrip();
            menu.Items.Add(Localizer.Top_Terms_Report, null, (sender, e) => WriteTopTermsReport());
            Controls.Add(mainSplit);
            Controls.Add(menu);
            MainMenuStrip = menu;
            // The splitters are placed once the window has its size.
            Load += (sender, e) =>
            {
                mainSplit.SplitterDistance = 440;
                searchSplit.SplitterDistance = 380;
            };
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            IndexingManager.Instance.Start();
            if (_filesToOpen.Length > 0)
                ProjectsTree.HadleOpeningFilesFromWindows(_filesToOpen);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            ProjectsTree.HostAppClosing = true;
            IndexingManager.Instance.Stop();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The scope of a search from the tree's focused node; null when no project, file or folder
        /// is focused.
        /// </summary>
        internal SearchSubject CreateSearchSubject()
        {
            if (ProjectsTree.Project == null)
                return null;
            var subject = new SearchSubject { DbPath = ProjectsTree.Project.DatabaseLocation, MailFolder = ProjectsTree.MailFolder };
            Resource resource = ProjectsTree.Resource;
            if (resource != null)
            {
                subject.IsDirectory = resource.IsDirectory;
                subject.ResPath = resource.IsDirectory ? Path.Combine(resource.Path, "*") : resource.Path;
            }
            return subject;
        }

        /// <summary>
        /// Runs the shown query on the focused scope and lists the messages found.
        /// </summary>
        internal void RunSearch()
        {
            Results.Items.Clear();
            SearchSubject subject = CreateSearchSubject();
            if (subject == null)
            {
                MessageBox.Show(this, Localizer.Select_a_project__a_file_or_a_folder_to_search_in_, Localizer.Search, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            List<MailDescriptor> mails;
            try
            {
                mails = _searcher.Query(subject, subject.MailFolder, _shownSearch, ProjectsTree.IncludeMailFolderSubfolders);
            }
            catch (Exception ex) when (ex is IndexNotFoundException || ex is DirectoryNotFoundException)
            {
                MessageBox.Show(this, Localizer.The_project_is_not_indexed_yet_, Localizer.Search, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (ArgumentException ex)
            {
                // A clause value the query can't take, such as a malformed RegEx, is refused as the
                // query form refuses its own bad input.
                MessageBox.Show(this, ex.Message, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            foreach (MailDescriptor mail in mails)
            {
                Results.Items.Add(new ListViewItem(new[]
                {
                    mail.Sender, Join(mail.Recipients), Join(mail.CCRecipients), Join(mail.BCCRecipients),
                    mail.DateSent?.ToString() ?? string.Empty, mail.DateReceived?.ToString() ?? string.Empty, mail.FilePath, mail.EntryID
                }));
            }
        }

        private static string Join(string[] values)
        {
            return values == null ? string.Empty : string.Join("; ", values);
        }

        private void ProjectsTreeOnErrorReportItemClicked(object sender, IndexingErrorDisplayWrapper error)
        {
            MessageBox.Show(this, string.Format("{0}: {1}\n{2}: {3}\n{4}: {5}", Localizer.File, error.FileFullPath,
                Localizer.Message_ID, error.MessageID, Localizer.Error_Message, error.ErrorMessage),
                Localizer.Error_Report, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Writes the focused project's most frequent body terms, by total frequency, to a CSV file
        /// that the user picks.
        /// </summary>
        private void WriteTopTermsReport()
        {
            Project project = ProjectsTree.Project;
            if (project == null)
            {
                MessageBox.Show(this, Localizer.Select_a_project__a_file_or_a_folder_to_search_in_, Localizer.Top_Terms_Report, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = project.ProjectName + ".csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    WriteTopTermsReport(project, dialog.FileName);
                }
                catch (Exception ex) when (ex is IndexNotFoundException || ex is DirectoryNotFoundException)
                {
                    MessageBox.Show(this, Localizer.The_project_is_not_indexed_yet_, Localizer.Top_Terms_Report, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        internal static void WriteTopTermsReport(Project project, string path)
        {
            List<TopTermDTO> bodyDfTerms, subjectDfTerms, bodyTtfTerms, subjectTtfTerms;
            LuceneHelper.GetTopTermsForProjectDb(project, out bodyDfTerms, out subjectDfTerms, out bodyTtfTerms, out subjectTtfTerms);
            // The dialog has asked before replacing a file, and the report is written to a new one.
            File.Delete(path);
            new StatsLogic().WriteTermScoreReportToCsv(path, bodyTtfTerms.ToDictionary(x => x.Term, x => x.Freq));
        }
    }
}
