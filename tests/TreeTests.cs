/*
 * Tests of the projects tree as the main window hosts it, under Xvfb: its nodes and toolbar, the
 * new-project, rename, colour, delete and remove actions, live indexing (and the rescan of a file
 * left indexing), the error report, Restart, the command-line import of the ticked files (and its
 * refusals of a path that is no file and of a file the project already holds) and the tooltips.
 * Modal dialogs and message boxes are answered by a timer running steps inside their message loops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.UI;
using Xunit;
using static MailIndexer.Tests.EngineMail;

namespace MailIndexer.Tests
{
    // A part of EngineTests (collection "Engine"), so that these run before its test that stops the
    // background indexing for good.
    public partial class EngineTests
    {
        /// <summary>
        /// Public and non-public instance members, so Get and Call reach private controls and event
        /// handlers of the tree, the dialogs and DevExpress types by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// GetField looks on the runtime type of o and returns null for an unknown name, so a wrong
        /// name fails here with a NullReferenceException.
        /// </summary>
        static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        /// <summary>
        /// Handlers are invoked directly with the sender and event args they take; GetMethod throws
        /// AmbiguousMatchException if the name is overloaded.
        /// </summary>
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);

        /// <summary>
        /// Runs start (which may open a modal window) while a timer tries each step in turn until it
        /// succeeds; a step that opens a modal window of its own is still running while the next one acts.
        /// </summary>
        static void Run(Action start, params Func<bool>[] steps)
        {
            // i is the next step to start and done counts steps that returned true; only the
            // timers' handlers on the UI thread change them.
            int i = 0, done = 0;
            var timer = new Timer { Interval = 100 };
            // Ticks every 100 ms, also inside modal loops opened by start or by a step, which is
            // how a step can act on a dialog that blocks its caller.
            timer.Tick += (s, e) =>
            {
                // Once every step has started, later ticks do nothing while the pumping loop below
                // waits for done.
                if (i >= steps.Length) return;
                // k is captured so the one-shot timer runs this step even after i moves on.
                int k = i++;
                // Each step on a timer of its own: Mono's timer doesn't tick again while its handler runs.
                var once = new Timer { Interval = 1 };
                once.Tick += (a, b) =>
                {
                    // Disposed before the step runs, so it fires once even if the step opens a
                    // modal loop in which timers keep ticking.
                    once.Dispose();
                    // A step returning false sets i back to k, so the next tick tries it again; a
                    // step waiting for a dialog returns false until the dialog is found.
                    if (steps[k]()) done++;
                    else i = k;
                };
                once.Start();
            };
            timer.Start();
            // start may block in a modal dialog; the steps then run inside its loop, and it
            // returns once they have closed it.
            start();
            // Pumps messages until every step has succeeded or five seconds pass, for steps still
            // pending when start returns; the assertion below then fails on a step that never
            // succeeded.
            for (var end = DateTime.Now.AddSeconds(5); done < steps.Length && DateTime.Now < end;)
                Application.DoEvents();
            timer.Dispose();
            Assert.Equal(steps.Length, done);
        }

        /// <summary>
        /// The last visible form of type T, or null while none is open yet, which makes a step
        /// return false and be retried.
        /// </summary>
        static T Open<T>() where T : Form => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);

        /// <summary>Presses a button of the open message box.</summary>
        static bool Answer(string button)
        {
            // Picks the most recent visible message box by type name; the & marking an access key
            // is dropped before comparing, so OK matches a button text of &OK.
            var box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
            var b = box?.Controls.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button);
            b?.PerformClick();
            // False while no such box or button is shown, so Run retries.
            return b != null;
        }

        /// <summary>
        /// Processes pending messages for ms milliseconds, letting timers, handlers and posted
        /// calls run before the test reads the window.
        /// </summary>
        static void Pump(int ms = 300)
        {
            for (var end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end;)
                Application.DoEvents();
        }

        /// <summary>The main window without its start of the background indexing: the tests run each pass themselves.</summary>
        sealed class TreeHost : MainForm
        {
            /// <summary>
            /// Not calling base.OnShown also keeps the Shown event from being raised.
            /// </summary>
            protected override void OnShown(EventArgs e)
            {
            }
        }

        sealed class TreeWindow : IDisposable
        {
            /// <summary>
            /// Created with the TreeWindow and shown by its constructor; InWindow in the search
            /// tests hands it to their actions.
            /// </summary>
            public readonly MainForm Form = new TreeHost();
            public IndexingProjectsTree Tree => Form.ProjectsTree;
            public TreeList List => Get<TreeList>(Tree, "treeList1");
            public TreeListNode Root => List.Nodes[0];
            /// <summary>
            /// 300 ms of pumped messages after Show pass before a test reads the tree.
            /// </summary>
            public TreeWindow() { Form.Show(); Pump(); }
            /// <summary>
            /// Tags are compared by reference; First throws if no node carries the object.
            /// </summary>
            public TreeListNode Node(object tag) => All(Root).First(n => n.Tag == tag);
            /// <summary>
            /// Preorder: the node, then each child's subtree in turn, so a file node comes before
            /// its Inbox, then Sub under Inbox, then Sent.
            /// </summary>
            public static IEnumerable<TreeListNode> All(TreeListNode n) => new[] { n }.Concat(n.Nodes.SelectMany(All));
            /// <summary>
            /// Convert.ToString gives an empty string for a null cell.
            /// </summary>
            public string Text(TreeListNode n, int col) => Convert.ToString(n[List.Columns[col]]);
            /// <summary>
            /// Null focuses the root, the node above all projects.
            /// </summary>
            public void Focus(object tag) => List.FocusedNode = tag == null ? Root : Node(tag);
            /// <summary>
            /// Available is the item's own shown-or-hidden setting, while Visible also depends on
            /// the toolbar being on screen, so Available reads the choice even when the toolbar
            /// isn't visible.
            /// </summary>
            public bool Shows(string button) => Get<ToolStripItem>(Tree, button).Available;
            public void Dispose()
            {
                // Each delegate field is rebuilt without the delegates whose Target is this tree:
                // a field holding one handler of the tree and one of another object keeps the
                // other; Aggregate from a null seed gives null when none remain, and a null field
                // stays null.
                Form.Dispose();
                // The engine's singletons outlive the window: its tree's handlers are taken off them.
                foreach (var source in new object[] { Indexer.Instance, ResourceWatcher.Instance })
                    foreach (var field in source.GetType().GetFields(Any).Where(x => typeof(Delegate).IsAssignableFrom(x.FieldType)))
                        field.SetValue(source, ((Delegate)field.GetValue(source))?.GetInvocationList().Where(d => d.Target != Tree)
                            .Aggregate((Delegate)null, Delegate.Combine));
                // A short pump lets messages posted during the close run before the next test.
                Pump(100);
            }
        }

        /// <summary>
        /// Creates a project holding one file and runs Pass, so the file is indexed before any
        /// window opens; unlike Indexed() in the search tests it takes the projects manager to use.
        /// </summary>
        static (Project, FileResource) Indexed(ProjectManager pm, string name, string file)
        {
            var p = pm.CreateIndexingProject(name);
            var f = pm.AddFileToProject(p.Uid, file);
            Pass();
            return (p, f);
        }

        /// <summary>
        /// Three messages in three mail folders, Inbox, Inbox/Sub and Sent: the tree test expects
        /// each folder's count to cover its own message only, so Inbox shows (1) though Sub below
        /// it holds another.
        /// </summary>
        static string Store(string name) => Pst(Path.Combine(Dir("tree"), name),
            ("Inbox/a.eml", Msg("ann@example.com", "one", "apple", "2024-01-01 10:00:00")),
            ("Inbox/Sub/b.eml", Msg("ben@example.com", "two", "pear", "2024-01-02 10:00:00")),
            ("Sent/c.eml", Msg("cid@example.com", "three", "plum", "2024-01-03 10:00:00")));

        /// <summary>A PST stand-in whose one message has an attachment that fails to convert.</summary>
        static string Faulty(string name) => Pst(Path.Combine(Dir("tree"), name),
            ("Inbox/x.eml", Msg("xia@example.com", "bad", "b", "2024-01-01 10:00:00", ("broken.pdf", new byte[] { 1, 2, 3 }))));

        [Fact]
        public void TreeShowsProjectsFilesMailFoldersAndTheToolbarOfTheFocusedNode()
        {
            // Indexed before the window opens, so the file node shows its email count at once.
            var (p, f) = Indexed(Fresh(), "Shown", Store("shown.pst"));
            using (var w = new TreeWindow())
            {
                Assert.Equal(Localizer.Indexing_projects, w.Text(w.Root, 0));
                var file = w.Node(f);
                Assert.Equal("Emails: 3", w.Text(file, 1));
                // Preorder from the file node: the file, Inbox, Sub under Inbox, then Sent.
                Assert.Equal(new[] { "shown.pst", "Inbox (1)", "Sub (1)", "Sent (1)" }, TreeWindow.All(file).Select(n => w.Text(n, 0)));
                Assert.Equal(string.Format(Localizer._0__emails_indexed, 3), Get<ToolStripItem>(w.Tree, "toolStripLabelStatus").Text);

                var buttons = new[] { "toolStripButtonRemoveProject", "toolStripButtonAddFile", "toolStripButtonAddFolder", "toolStripButtonRemoveResource", "toolStripButtonDisplaySearchSubFolders" };
                // The five buttons' Available flags in the order above, joined by commas.
                string Visible() => string.Join(",", buttons.Select(w.Shows));
                w.Focus(null);
                Assert.Equal("False,False,False,False,False", Visible());
                w.Focus(p);
                // A project offers removing it and adding a file or folder; below, a file offers
                // only removing it, a mail folder only the subfolder toggle, and the root none.
                Assert.Equal("True,True,True,False,False", Visible());
                w.Focus(f);
                Assert.Equal("False,False,False,True,False", Visible());
                w.Focus(f.MailFolders[0]);
                Assert.Equal("False,False,False,False,True", Visible());
                // Focusing a mail folder also makes it the tree's MailFolder.
                Assert.Same(f.MailFolders[0], w.Tree.MailFolder);
            }
        }

        [Fact]
        public void NewProjectRefusesBadAndDuplicateNamesKeepingTheName()
        {
            var pm = Fresh();
            pm.CreateIndexingProject("Taken");
            using (var w = new TreeWindow())
            {
                NewProjectDialog dlg = null;
                // One round of the dialog: false until the dialog is open, then it checks the text
                // left from the round before, types a name, ticks attachments, sets yellow and
                // presses OK.
                bool Type(string name)
                {
                    dlg = Open<NewProjectDialog>();
                    if (dlg == null) return false;
                    var box = dlg.Controls.Find("textBoxProjectName", true).Single();
                    // The text expected before typing comes from the previous round: empty before
                    // bad/name, bad/name before " taken ", and " taken " before Fine, since a
                    // refused name stays in the reopened dialog.
                    Assert.Equal(name == "bad/name" ? "" : name == "Fine" ? " taken " : "bad/name", box.Text);
                    box.Text = name;
                    Named<CheckBox>(dlg, "checkBoxIndexAttachments").Checked = true;
                    Named<Button>(dlg, "buttonBackgroundColor").BackColor = System.Drawing.Color.Yellow;
                    Named<Button>(dlg, "buttonOK").PerformClick();
                    return true;
                }
                // Rounds alternate with the OK of a refusal box: bad/name and " taken " are each
                // refused, and Fine is accepted.
                Run(() => Call(w.Tree, "buttonAddProject_Click", null, EventArgs.Empty),
                    () => Type("bad/name"), () => Answer("OK"), () => Type(" taken "), () => Answer("OK"), () => Type("Fine"));
                var made = pm.Projects.Single(x => x.ProjectName == "Fine");
                Assert.Equal("Fine", w.Text(w.Node(made), 0));
                // The checkbox and colour set in the last round are kept on the new project.
                Assert.Equal((true, System.Drawing.Color.Yellow.ToArgb()), (made.IndexAttachments, made.BackgroundColor.ToArgb()));
                // Only Taken and Fine exist, so the refused rounds made no project.
                Assert.Equal(2, pm.Projects.Count());
            }
        }

        [Fact]
        public void RenameValidatesInTheEditorAndSaves()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Old");
            pm.CreateIndexingProject("Other");
            using (var w = new TreeWindow())
            {
                w.Focus(p);
                // The menu handler opens an in-place editor, found below as the tree's only
                // TextBox.
                Call(w.Tree, "renameProjectToolStripMenuItem_Click", null, EventArgs.Empty);
                var editor = w.List.Controls.OfType<TextBox>().Single();
                // Each bad name is refused on close, so the editor stays open: a star, an empty
                // name, and the other project's name in other case with spaces.
                foreach (var bad in new[] { "a*b", "", " OTHER " })
                {
                    editor.Text = bad;
                    w.List.CloseEditor();
                    Assert.Contains(editor, w.List.Controls.OfType<TextBox>());
                }
                editor.Text = "New name";
                w.List.CloseEditor();
                // A valid name closes the editor, renames the project and is written to the
                // projects file.
                Assert.Empty(w.List.Controls.OfType<TextBox>());
                Assert.Equal("New name", p.ProjectName);
                Assert.Contains("New name", File.ReadAllText(Projects.ProjectsFilePath));
                // Editing is only for the rename: a click on the cell opens no editor afterwards.
                w.List.ShowEditor();
                Assert.Empty(w.List.Controls.OfType<TextBox>());
            }
        }

        [Fact]
        public void ColoursDrawTheProjectNodeUnlessSelected()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Painted");
            p.BackgroundColor = System.Drawing.Color.Yellow;
            using (var w = new TreeWindow())
            {
                // The colour the cell gets once the tree's own handler has given it.
                var drawn = System.Drawing.Color.Empty;
                // Multicast handlers run in the order they were added, and this one is added after
                // the tree's own, so it reads the cell's colour last.
                w.List.NodeCellStyle += (s, e) => { if (e.Node.Tag == p) drawn = e.Appearance.BackColor; };
                w.Focus(null);
                // Refresh repaints the list, raising NodeCellStyle for its visible rows.
                w.List.Refresh();
                Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), drawn.ToArgb());
                w.Focus(p);
                w.List.Refresh();
                // Once focused, the project node is drawn in a colour other than yellow.
                Assert.NotEqual(System.Drawing.Color.Yellow.ToArgb(), drawn.ToArgb());
            }
        }

        [Fact]
        public void DeleteProjectConfirmedRemovesNodeAndIndexFolder()
        {
            var (p, f) = Indexed(Fresh(), "Doomed", Store("doomed.pst"));
            // The Pass in Indexed built the project's index folder.
            Assert.True(Directory.Exists(p.DatabaseLocation));
            using (var w = new TreeWindow())
            {
                w.Focus(p);
                // Yes confirms the deletion in the box the handler shows.
                Run(() => Call(w.Tree, "buttonRemoveProject_Click", null, EventArgs.Empty), () => Answer("Yes"));
                // The node leaves the tree right after the confirmation, before any further pass.
                Assert.DoesNotContain(TreeWindow.All(w.Root), n => n.Tag == p);
                Pass();
                // The index folder is checked only after another Pass and 1.2 seconds of pumped
                // messages.
                Pump(1200);
                Assert.False(Directory.Exists(p.DatabaseLocation));
            }
        }

        [Fact]
        public void RemoveFileConfirmedLeavesTreeAndIndex()
        {
            var (p, f) = Indexed(Fresh(), "Trim", Store("trim.pst"));
            using (var w = new TreeWindow())
            {
                w.Focus(f);
                // Removal is confirmed with Yes, then Pass runs before the checks.
                Run(() => Call(w.Tree, "buttonRemoveResource_Click", null, EventArgs.Empty), () => Answer("Yes"));
                Pass();
                Assert.DoesNotContain(TreeWindow.All(w.Root), n => n.Tag == f);
                Assert.True(p.IsEmpty);
                // Searching the project's index for subject one, the subject of a message in the
                // removed file, now finds nothing.
                Assert.Empty(Find(p, G(C(MessageIndexingFields.SUBJECT, ComparisonOperator.EQ, "one"))));
            }
        }

        [Fact]
        public void LiveIndexingShowsStatusFoldersPanelAndTotal()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Live");
            using (var w = new TreeWindow())
            {
                var f = pm.AddFileToProject(p.Uid, Store("live.pst"));
                // The import wizard's FileAdded handler is called directly with the new file, as
                // if the wizard had added it; the node then shows Not indexed.
                Call(w.Tree, "_importFilesFromMyComputerWizard_FileAdded", null, new FileAddedEventArgs { Resource = f });
                Assert.Equal(Localizer.Not_indexed, w.Text(w.Node(f), 1));
                // The watcher runs once before the indexer, which then indexes the file.
                ResourceWatcher.Instance.Execute();
                // The panel as the two-second poll fills it while the file is the current operation.
                var seen = new List<string>();
                // Poll is a local function declared below, usable here since a local function is
                // in scope throughout its block.
                f.StatusChanged += Poll;
                // On each status change while indexing, the panel is filled by calling the poll
                // timer's handler, and the resource link and operation text are recorded.
                void Poll(object s, EventArgs e)
                {
                    if (f.Status != IndexingStatus.IndexingInProgress) return;
                    Call(w.Tree, "timerIndexerStatus_Tick", null, EventArgs.Empty);
                    seen.Add(Get<Control>(w.Tree, "linkLabelIndexingResource").Text + " " + Get<Control>(w.Tree, "labelOperationText").Text);
                }
                Indexer.Instance.Execute();
                Pump();
                Assert.Equal("Emails: 3", w.Text(w.Node(f), 1));
                // Only Inbox and Sent are top-level folder nodes: Sub sits under Inbox.
                Assert.Equal(new[] { "Inbox (1)", "Sent (1)" }, w.Node(f).Nodes.Select(n => w.Text(n, 0)));
                Assert.Equal(string.Format(Localizer._0__emails_indexed, 3), Get<ToolStripItem>(w.Tree, "toolStripLabelStatus").Text);
                // A reindex of the changed file is indexing too, not removing.
                File.SetLastWriteTime(f.Path, DateTime.Now.AddMinutes(1));
                Pass();
                f.StatusChanged -= Poll;
                // At least two recordings are made, and every one names the file and Indexing.
                Assert.True(seen.Count >= 2);
                Assert.Equal(new[] { "live.pst " + Localizer.Indexing }, seen.Distinct());
                // A file left indexing by a close is indexed again under the node it keeps.
                f.Status = IndexingStatus.IndexingInProgress;
                // Two passes run before the checks; the node keeps its folders and count.
                Pass();
                Pass();
                Assert.Equal("Emails: 3", w.Text(w.Node(f), 1));
                Assert.Equal(new[] { "Inbox (1)", "Sent (1)" }, w.Node(f).Nodes.Select(n => w.Text(n, 0)));
                w.Focus(null);
                // With the root focused, the panel's resource link selects the file's node.
                Call(w.Tree, "linkLabelIndexingResource_LinkClicked", null, null);
                Assert.True(w.Node(f).Selected);
            }
        }

        [Fact]
        public void ErrorsLinkOpensReportWhoseItemReachesTheWindowAndRestartRequeues()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Faulty");
            // With attachments indexed, the failing attachment gives the file one error, shown as
            // a link in its status text.
            p.IndexAttachments = true;
            var f = pm.AddFileToProject(p.Uid, Faulty("faulty.pst"));
            Pass();
            Assert.Contains("<a href=\"errors\">1</href>", f.StatusStr);
            using (var w = new TreeWindow())
            {
                IndexingErrorDisplayWrapper clicked = null;
                w.Tree.ErrorReportItemClicked += (s, e) => clicked = e;
                // The error link opens the report; the step double-clicks its first row, which
                // raises ErrorReportItemClicked, and closes the report; the next step answers the
                // OK box that follows.
                Run(() => Call(w.Tree, "_treeListLinkHelper_ErrorLinkClicked", null, f), () =>
                {
                    var report = Open<ErrorReport>();
                    if (report == null) return false;
                    Call(report, "dataGridView1_CellDoubleClick", null, new DataGridViewCellEventArgs(0, 0));
                    report.Close();
                    return true;
                }, () => Answer("OK"));
                Assert.Equal(f.Path, clicked.FileFullPath);

                // Overwriting the file with plain text makes the next Pass end with IndexingError.
                File.WriteAllText(f.Path, "damaged");
                Pass();
                Assert.Equal(IndexingStatus.IndexingError, f.Status);
                w.Focus(f);
                Assert.True(w.Shows("toolStripButtonRestartIndexing"));
                // Restart sets the status to Indexed at once; the next Pass reads the same damaged
                // file and the error returns.
                Call(w.Tree, "toolStripButtonRestartIndexing_Click", null, EventArgs.Empty);
                Assert.Equal(IndexingStatus.Indexed, f.Status);
                Pass();
                Assert.Equal(IndexingStatus.IndexingError, f.Status);
            }
        }

        [Fact]
        public void CommandLineFilesAreImportedIntoANewProject()
        {
            var pm = Fresh();
            var mbox = Mbox(Path.Combine(Dir("tree"), "cmd.mbox"), Msg("dan@example.com", "hi", "x", "2024-01-01 10:00:00"));
            // Unticked in the dialog below, this file is not imported.
            var unticked = Mbox(Path.Combine(Dir("tree"), "unticked.mbox"), Msg("dan@example.com", "hi", "x", "2024-01-01 10:00:00"));
            using (var w = new TreeWindow())
            {
                // A typing slip names no file: it is refused with a message, and the rest is imported.
                var slip = Path.Combine(Dir("tree"), "nosuch.mbox");
                string refusal = null;
                // The step pages past Next, unticks one file, names a new project and presses OK;
                // the second step keeps the refusal's text before answering it, since Answer
                // closes the box.
                Run(() => w.Tree.HadleOpeningFilesFromWindows(new[] { mbox, unticked, slip }), () =>
                {
                    var dlg = Open<ImportSelectedFilesDialog>();
                    if (dlg == null) return false;
                    ((Button)dlg.Controls.Find("buttonNext", true).Single()).PerformClick();
                    Named<ListView>(Named<ImportFilesControl>(dlg, "importFilesControl1"), "listViewFiles").Items.Cast<ListViewItem>().Single(x => x.Text == unticked).Checked = false;
                    dlg.Controls.Find("textBoxNewProject", true).Single().Text = "From shell";
                    ((Button)dlg.Controls.Find("buttonOK", true).Single()).PerformClick();
                    return true;
                }, () =>
                {
                    var box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    refusal = box == null ? null : Get<string>(box, "msgbox_text");
                    return Answer("OK");
                });
                var p = pm.Projects.Single(x => x.ProjectName == "From shell");
                // Only the ticked existing file is in the new project: the unticked one is left
                // out and the missing one is refused.
                Assert.Equal(new[] { "cmd.mbox" }, w.Node(p).Nodes.Select(n => w.Text(n, 0)));
                Assert.StartsWith(Localizer.File_doesn_t_exist_, refusal);
                // The main window stays shown after the import.
                Assert.True(w.Form.Visible);
            }
        }

        [Fact]
        public void ImportIntoAnExistingProjectSkipsAFileItAlreadyHolds()
        {
            var (p, f) = Indexed(Fresh(), "Held", Store("held.pst"));
            var other = Store("other.pst");
            using (var w = new TreeWindow())
            {
                // f.Path is already in the project and other.pst is new; both are sent to the
                // existing project chosen in the dialog.
                Run(() => w.Tree.HadleOpeningFilesFromWindows(new[] { f.Path, other }), () =>
                {
                    var dlg = Open<ImportSelectedFilesDialog>();
                    if (dlg == null) return false;
                    ((Button)dlg.Controls.Find("buttonNext", true).Single()).PerformClick();
                    ((RadioButton)dlg.Controls.Find("radioButtonSelectProject", true).Single()).Checked = true;
                    ((ComboBox)dlg.Controls.Find("comboBoxExistingProjects", true).Single()).SelectedItem = p;
                    ((Button)dlg.Controls.Find("buttonOK", true).Single()).PerformClick();
                    return true;
                });
                // held.pst appears once, so the file already held gets no second node.
                Assert.Equal(new[] { "held.pst", "other.pst" }, w.Node(p).Nodes.Select(n => w.Text(n, 0)));
            }
        }

        [Fact]
        public void TooltipsCarryStatusLinesAndTheErrorsLinkOpensTheReport()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Tipped");
            p.IndexAttachments = true;
            var f = pm.AddFileToProject(p.Uid, Faulty("tipped.pst"));
            Pass();
            using (var w = new TreeWindow())
            {
                var ctl = Get<DevExpress.Utils.ToolTipController>(w.Tree, "toolTipControllerProjectsTree");
                // The row info of the file's row gives the cell bounds used for the point below.
                var row = w.List.ViewInfo.RowsInfo.Rows.First(r => r.Node.Tag == f);
                // Activator with non-public binding builds the event args from the list and a
                // point two pixels inside the file's first cell, as the controller would on hover.
                var args = (DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs)Activator.CreateInstance(
                    typeof(DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs), Any, null,
                    new object[] { w.List, row.Cells[0].Bounds.Location + new System.Drawing.Size(2, 2) }, null);
                // The handler resolves the point to the file and builds a super tooltip, whose
                // items are read through their field named List.
                Call(w.Tree, "toolTipControllerProjectsTree_GetActiveObjectInfo", ctl, args);
                Assert.Same(f, args.Info.Object);
                var texts = Get<List<DevExpress.Utils.ToolTipItem>>(args.Info.SuperTip.Items, "List").OfType<DevExpress.Utils.ToolTipItem>().Select(x => x.Text).ToList();
                Assert.Contains("Emails: 1", texts);
                // The errors line carries the same link markup as the file's status text.
                Assert.Contains("Errors: <a href=\"errors\">1</href>", texts);
                Assert.Contains(texts, t => t != null && t.StartsWith("Location: <a href=\"" + f.Path));

                // The controller's active object is set to the file, as when its tooltip is up,
                // and the link errors is then clicked with hyperlink args filled by reflection.
                typeof(DevExpress.Utils.ToolTipController).GetProperty("ActiveObject").SetValue(ctl, f);
                var link = new DevExpress.Utils.HyperlinkClickEventArgs();
                typeof(DevExpress.Utils.HyperlinkClickEventArgs).GetProperty("Link").SetValue(link, "errors");
                ErrorReport shown = null;
                Run(() => Call(w.Tree, "toolTipControllerProjectsTree_HyperlinkClick", ctl, link), () =>
                {
                    shown = Open<ErrorReport>();
                    shown?.Close();
                    return shown != null;
                });
                // The report opened by the link is for the file whose tooltip was active.
                Assert.Same(f, shown.FileResource);
            }
        }
    }
}
