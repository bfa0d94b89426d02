/*
 * Tests of the advanced search in the main window, run under Xvfb: the query form builds a query
 * with its own buttons and cells, the window runs it on the scope of the projects tree's focused
 * node and lists what it finds, saved searches are kept in Queries.xml, the top terms command
 * writes its CSV, and the form and the window refuse what they can't run with their messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.UI;
using Xunit;
using static MailIndexer.Tests.EngineMail;
using F = MailIndexer.MessageIndexingFields;

namespace MailIndexer.Tests
{
    /// <summary>
    /// Part of the engine tests, so that their orderer runs these before the test that stops the
    /// Indexer for good (the window's searches need an index built by Pass); in the "Engine"
    /// collection with them.
    /// </summary>
    public partial class EngineTests
    {
        /// <summary>A query form whose Enter key a test can press.</summary>
        class KeyedQueryForm : QueryForm
        {
            /// <summary>
            /// ProcessDialogKey is protected in Form, so this subclass is how a test reaches the
            /// form's own handling of Enter without a real keystroke; the first test uses it to
            /// check that Enter raises QuerySearch.
            /// </summary>
            public void Enter() => ProcessDialogKey(Keys.Enter);
        }

        /// <summary>
        /// Built once, on the first use of mail.Value, and shared by every test that reads it; the
        /// value is the window folder, which holds the PST, the MBOX and an eml subfolder.
        /// </summary>
        static readonly Lazy<string> mail = new Lazy<string>(() =>
        {
            var dir = Dir("window");
            // The .eml goes into its own eml subfolder, the one Indexed adds as a directory, so
            // that directory resource holds this message only and not the PST or MBOX beside it.
            Eml(Path.Combine(Dir(Path.Combine("window", "eml")), "d.eml"), Msg("dave@example.com", "Note", "tulip field", "2023-12-01 10:00:00"));
            // Entry paths Inbox/a.eml and Inbox/Sub/b.eml give the PST a folder Inbox with a
            // subfolder Sub, one message in each; the scope test counts on this nesting, and the
            // window test builds its expected entry id from the first path.
            Pst(Path.Combine(dir, "w.pst"),
                ("Inbox/a.eml", Msg("alice@example.com", "Budget", "the walrus meeting", "2024-01-15 10:30:00")),
                ("Inbox/Sub/b.eml", Msg("carol@example.com", "Holiday", "beach trip", "2024-03-02 08:00:00")));
            // The body says payment twice, so the top terms report counts payment 2 and lists it
            // first, ahead of the other body words, each of which occurs once.
            Mbox(Path.Combine(dir, "w.mbox"), Msg("erin@example.com", "Invoice", "payment due, late payment", "2024-04-01 12:00:00"));
            return dir;
        });

        /// <summary>A new projects file without saved searches.</summary>
        static ProjectManager Clean()
        {
            var pm = Fresh();
            // Deleting Queries.xml keeps searches saved by an earlier test out of the
            // saved-searches combo, whose item counts the saved-search test asserts exactly.
            File.Delete(Path.Combine(QueryForm.QueriesFileStorePath, QueryForm.QUERIES_FILE_NAME));
            return pm;
        }

        /// <summary>A project of a folder (dave), a PST (alice in \Inbox, carol in \Inbox\Sub) and an MBOX (erin), indexed; and an empty project.</summary>
        static Project Indexed()
        {
            var pm = Clean();
            var p = pm.CreateIndexingProject("Window");
            pm.AddDirectoryToProject(p.Uid, Path.Combine(mail.Value, "eml"));
            pm.AddFileToProject(p.Uid, Path.Combine(mail.Value, "w.pst"));
            pm.AddFileToProject(p.Uid, Path.Combine(mail.Value, "w.mbox"));
            // A second project with no files, which the refusal test focuses to get the
            // not-indexed message; Pass runs after both projects exist.
            pm.CreateIndexingProject("Empty");
            Pass();
            return p;
        }

        /// <summary>
        /// Controls.Find searches all descendants of parent, and Single throws unless exactly one
        /// control matches; the query form and the projects tree each hold a control named
        /// treeList1, so the parent passed decides which tree is meant.
        /// </summary>
        static T Named<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Items.Find with false looks only at the toolbar's own items; Single throws when the name
        /// is absent, so a renamed button fails the test here.
        /// </summary>
        static ToolStripItem Item(QueryForm q, string name) => Named<ToolStrip>(q, "toolStrip1").Items.Find(name, false).Single();

        /// <summary>
        /// PerformClick raises the button's Click as a user click does, so the form's handler has
        /// run when Press returns.
        /// </summary>
        static void Press(QueryForm q, string button) => ((ToolStripButton)Item(q, button)).PerformClick();

        /// <summary>
        /// The query tree's first top-level node is the root group; AddClause and AddGroup put rows
        /// under it or under a group below it.
        /// </summary>
        static TreeListNode QRoot(QueryForm q) => Named<TreeList>(q, "treeList1").Nodes[0];

        /// <summary>
        /// Flattens a forest in preorder, each node before its descendants: a node A with children
        /// B (holding C) and D yields A, B, C, D.
        /// </summary>
        static IEnumerable<TreeListNode> All(IEnumerable<TreeListNode> nodes) => nodes.SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        /// <summary>Focuses the first node of the projects tree whose Tag matches.</summary>
        static void Focus(MainForm f, Func<object, bool> tag)
        {
            var tree = Named<TreeList>(f.ProjectsTree, "treeList1");
            // First takes the earliest preorder match and throws when no node's Tag passes; a
            // predicate t == null picks the first node without a Tag, which the refusal test uses
            // to focus a node that is no project, file or folder.
            tree.FocusedNode = All(tree.Nodes).First(n => tag(n.Tag));
        }

        /// <summary>Adds a clause with Add Clause under a node of the query tree and fills its cells as their editors do.</summary>
        static TreeListNode AddClause(QueryForm q, TreeListNode under, string field, string op, string value, string logical = null)
        {
            var tree = Named<TreeList>(q, "treeList1");
            // Add Clause adds under the focused node, so the focus is set first and the new row is
            // then taken as the last child of under.
            tree.FocusedNode = under;
            Press(q, "toolStripButtonAddClause");
            var node = under.Nodes.Last();
            // The field cell gets the NameLabel instance from the field combo's own items, as its
            // editor would store it, not the field's name string; Single throws if the combo
            // offers no such field.
            node.SetValue(0, ((RepositoryItemComboBox)tree.Columns[0].ColumnEdit).Items.Cast<NameLabel>().Single(x => x.Name == field));
            node.SetValue(1, op);
            // A null value leaves the value cell unset, which the validation test uses to get the
            // empty-value message.
            if (value != null)
                node.SetValue(2, value);
            // A null logical leaves the row's default operator, which the window test shows to be
            // AND.
            if (logical != null)
                node.SetValue(3, logical);
            return node;
        }

        static TreeListNode AddGroup(QueryForm q, TreeListNode under)
        {
            // Same focus-then-press order as AddClause: the new group is the last child of under,
            // and clauses added under it form the parenthesised part of the query text.
            Named<TreeList>(q, "treeList1").FocusedNode = under;
            Press(q, "toolStripButtonAddGroup");
            return under.Nodes.Last();
        }

        /// <summary>The senders listed in the window's results, by their name before the @, sorted.</summary>
        static string[] Senders(MainForm f) => f.Results.Items.Cast<ListViewItem>().Select(i => System.Text.RegularExpressions.Regex.Match(i.Text, @"(\w+)@").Groups[1].Value).OrderBy(x => x).ToArray();

        /// <summary>Runs act and gives the text of the message box it shows (closed at once), or null.</summary>
        static string Message(Action act)
        {
            string text = null;
            // The timer ticks on the UI thread inside the message box's modal loop, so it can find
            // and close the box while act is still blocked in its call that shows it.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the matching forms first, since closing one changes
                // Application.OpenForms while the loop runs.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
                {
                    // One box per act is read: the timer stops at the first one found.
                    timer.Stop();
                    // Mono's message box keeps its text in this field.
                    text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    // Closing the box ends its modal loop, so act resumes and can return.
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // Disposed in finally, so the timer can't tick into a later test even when act
                // throws.
                timer.Dispose();
            }
            return text;
        }

        /// <summary>Runs act on a new main window, closed after it as TreeWindow closes it.</summary>
        static void InWindow(Action<MainForm> act)
        {
            // Disposing the TreeWindow disposes the form and takes its tree's handlers off the
            // engine singletons, also when act throws an assertion.
            using (var w = new TreeWindow())
                act(w.Form);
        }

        /// <summary>
        /// Serialises a query group to XML, so that whole groups, not only their text, can be
        /// compared; the saved-search test compares what a new form loads with the group left
        /// before.
        /// </summary>
        static string Xml(Group g)
        {
            var w = new StringWriter();
            new XmlSerializer(typeof(Group)).Serialize(w, g);
            return w.ToString();
        }

        [Fact]
        public void QueryFormBuildsTheQueryFromItsRowsAndEnterRunsFind()
        {
            Clean();
            using (var q = new KeyedQueryForm())
            {
                var tree = Named<TreeList>(q, "treeList1");
                var root = QRoot(q);
                // A row's logical cell joins it to the next row: this OR links it to the group,
                // and the group's AND NOT, set below, links the group to the date clause.
                AddClause(q, root, F.BODY, "=", "walrus", "OR");
                var group = AddGroup(q, root);
                group.SetValue(3, "AND NOT");
                AddClause(q, group, F.SUBJECT, "A...", "bud");
                // The sender clause is focused and then removed by Remove, so the group keeps only
                // its subject clause and the asserted text has no sender.
                tree.FocusedNode = AddClause(q, group, F.SENDER, "=", "x");
                Press(q, "toolStripButtonRemove");
                var date = AddClause(q, root, F.DELIVERYTIME, ">", "2024-02-01");

                // A date field's operator cell offers the date operators, another field's the string ones.
                var operators = (RepositoryItemComboBox)tree.Columns[1].ColumnEdit;
                // The operator combo is one repository item shared by all rows: showing the editor
                // on a row refills its items for that row's field, so the same object is checked
                // after each ShowEditor.
                tree.FocusedNode = date;
                tree.FocusedColumn = tree.Columns[1];
                tree.ShowEditor();
                tree.CloseEditor();
                Assert.Equal(ExpressionEntry.DateComparisonOperators, operators.Items);
                tree.FocusedNode = root.Nodes[0];
                tree.ShowEditor();
                tree.CloseEditor();
                Assert.Equal(ExpressionEntry.StringComparisonOperators, operators.Items);

                // Worked through the rows: the A... operator turns bud into bud*, the removed
                // sender clause is gone, and the logical cells give OR and AND NOT between the
                // three top-level parts.
                Assert.Equal("(body=walrus OR (subject=bud*) AND NOT deliverytime>2024-02-01)", q.RootGroup.ToString(true));
                Group searched = null;
                q.QuerySearch += (s, e) => searched = e.RootGroup;
                // Enter raises QuerySearch with the form's own root group instance, as Assert.Same
                // checks.
                q.Enter();
                Assert.Same(q.RootGroup, searched);
            }
        }

        [Fact]
        public void LogicalOperatorPickedInAnotherLanguageIsKept()
        {
            Clean();
            // The Localizer labels are static fields shared by all tests, so the English ones are
            // kept here and restored in finally even when an assertion fails.
            var english = new[] { Localizer.AND, Localizer.OR, Localizer.AND_NOT };
            Localizer.AND = "UND"; Localizer.OR = "ODER"; Localizer.AND_NOT = "UND NICHT";
            try
            {
                using (var q = new QueryForm())
                {
                    var labels = ((RepositoryItemComboBox)Named<TreeList>(q, "treeList1").Columns[3].ColumnEdit).Items;
                    // labels[1] and labels[2] are the combo's second and third entries; the
                    // asserted text shows them as OR and AND NOT, keywords that don't follow the
                    // labels shown.
                    AddClause(q, QRoot(q), F.BODY, "=", "walrus", (string)labels[1]);
                    var group = AddGroup(q, QRoot(q));
                    group.SetValue(3, labels[2]);
                    AddClause(q, group, F.SUBJECT, "=", "budget");
                    AddClause(q, QRoot(q), F.SENDER, "=", "x");
                    Assert.Equal("(body=walrus OR (subject=budget) AND NOT sender=x)", q.RootGroup.ToString());
                }
            }
            finally
            {
                Localizer.AND = english[0]; Localizer.OR = english[1]; Localizer.AND_NOT = english[2];
            }
        }

        [Fact]
        public void FindInTheWindowListsTheMessagesFoundAndShowsTheLuceneQuery()
        {
            // Indexed builds and indexes both projects before the window opens, so the window's
            // tree shows them with their index ready.
            var p = Indexed();
            InWindow(f =>
            {
                Focus(f, t => t == p);
                var clause = AddClause(f.QueryForm, QRoot(f.QueryForm), F.BODY, "=", "walrus");
                Press(f.QueryForm, "toolStripButtonFind");
                // The single result row's cells as text; Single throws unless exactly one message
                // matches body=walrus.
                var row = f.Results.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text);
                // DateTime.ToString uses the current culture, so the expected date text follows
                // the culture of the run; the row shows this date in two columns.
                var date = new DateTime(2024, 1, 15, 10, 30, 0).ToString();
                // The expected entry id is the uppercase hex of the UTF-8 bytes of the entry path:
                // BitConverter.ToString gives byte pairs joined by dashes, which Replace removes.
                var entryId = BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes("Inbox/a.eml")).Replace("-", "");
                // Besides sender and dates, the row lists the recipient, two empty columns and the
                // PST's path in lower case.
                Assert.Equal(new[] { " <alice@example.com>", " bob@example.com", "", "", date, date, Path.Combine(mail.Value, "w.pst").ToLower(), entryId }, row);
                Assert.Contains("body:walrus", f.QueryForm.LuceneQuery);

                clause.SetValue(0, ((RepositoryItemComboBox)Named<TreeList>(f.QueryForm, "treeList1").Columns[0].ColumnEdit).Items.Cast<NameLabel>().Single(x => x.Name == F.DELIVERYTIME));
                clause.SetValue(1, ">");
                // The same row turned into a date clause: the messages of 2024-03-02 and
                // 2024-04-01 pass, those of 2023-12-01 and 2024-01-15 don't, and the Lucene text
                // shows the bound written as yyyyMMdd.
                clause.SetValue(2, "2024-02-01");
                Press(f.QueryForm, "toolStripButtonFind");
                Assert.Equal(new[] { "carol", "erin" }, Senders(f));
                Assert.Contains("deliverytime:[20240201 TO *}", f.QueryForm.LuceneQuery);
                // Rows added by Add Clause are joined by AND.
                AddClause(f.QueryForm, QRoot(f.QueryForm), F.BODY, "=", "beach");
                // Worked: deliverytime>2024-02-01 AND body=beach leaves only the 2024-03-02
                // message, whose body is beach trip.
                Press(f.QueryForm, "toolStripButtonFind");
                Assert.Equal(new[] { "carol" }, Senders(f));
            });
        }

        [Fact]
        public void SavedSearchesAreKeptInQueriesXmlAndShownWhenChosen()
        {
            Clean();
            string saved;
            using (var q = new QueryForm())
            {
                var combo = (ToolStripComboBox)Item(q, "toolStripComboBoxSavedSearches");
                AddClause(q, QRoot(q), F.BODY, "=", "walrus", "OR");
                AddClause(q, AddGroup(q, QRoot(q)), F.SUBMITTIME, "<", "2024-02-01");
                // The first Save adds a saved search; the second, after the value changes to
                // beach, leaves the count at one, so it stores into the same entry.
                Press(q, "toolStripButtonSave");
                QRoot(q).Nodes[0].SetValue(2, "beach");
                Press(q, "toolStripButtonSave");
                Assert.Equal(1, combo.Items.Count);
                // A value still being typed in the cell's editor is saved.
                var tree = Named<TreeList>(q, "treeList1");
                tree.FocusedNode = QRoot(q).Nodes[0];
                tree.FocusedColumn = tree.Columns[2];
                tree.ShowEditor();
                // The in-place editor shows up as a TextBox among the tree's controls; Single
                // throws unless ShowEditor opened exactly one.
                tree.Controls.OfType<TextBox>().Single().Text = "tulip";
                Press(q, "toolStripButtonSaveAs");
                Assert.Equal(2, combo.Items.Count);

                // Index 1 holds the entry stored by Save, with beach; choosing it loads that query
                // into the form.
                combo.SelectedIndex = 1;
                Assert.Equal("(body=beach OR (submittime<2024-02-01))", q.RootGroup.ToString());
                // Delete removes the chosen entry, and the form then shows the remaining one, the
                // tulip version stored by Save As.
                Press(q, "toolStripButtonDelete");
                Assert.Equal(1, combo.Items.Count);
                Assert.Equal("(body=tulip OR (submittime<2024-02-01))", q.RootGroup.ToString());
                // Kept as XML to compare with what a new form loads from Queries.xml.
                saved = Xml(q.RootGroup);
            }
            using (var q = new QueryForm())
            {
                // A new form reads the one remaining saved search back from Queries.xml and shows
                // it, equal in XML and in text to the group left above.
                Assert.Equal(1, ((ToolStripComboBox)Item(q, "toolStripComboBoxSavedSearches")).Items.Count);
                Assert.Equal(saved, Xml(q.RootGroup));
                Assert.Equal("(body=tulip OR (submittime<2024-02-01))", q.RootGroup.ToString());
            }
        }

        [Fact]
        public void TopTermsCommandWritesTheProjectsBodyTermsByFrequencyOverTheChosenFile()
        {
            // Indexed runs first, so both projects are built and indexed; the report is asked for
            // p only.
            var p = Indexed();
            var csv = Path.Combine(Root, "window-terms.csv");
            // The file exists with other content before the command runs, so the assertions show
            // it replaced.
            File.WriteAllText(csv, "old");
            MainForm.WriteTopTermsReport(p, csv);
            var lines = File.ReadAllLines(csv);
            // The header comes first, then payment with its count of 2 from the MBOX body.
            Assert.Equal(new[] { "Term, Total Term Freq", "payment, 2" }, lines.Take(2));
            // The other eight body words occur once each, so their order isn't asserted and they
            // are sorted here; no subject word such as budget appears.
            Assert.Equal(new[] { "beach", "due", "field", "late", "meeting", "trip", "tulip", "walrus" }, lines.Skip(2).Select(l => l.Split(',')[0]).OrderBy(x => x));
            // StatsLogic itself refuses to write over a file: the command deletes the chosen one first.
            Assert.Throws<IOException>(() => new StatsLogic().WriteTermScoreReportToCsv(csv, new Dictionary<string, long>()));
        }

        [Fact]
        public void FindRefusesAnEmptyGroupAnEmptyValueAndABadDateWithTheirMessages()
        {
            Clean();
            using (var q = new QueryForm())
            {
                var messages = new List<string>();
                // An untouched form has only its empty root group, so validation fails with that
                // one message.
                Assert.False(q.Validate(ref messages));
                Assert.Equal(new[] { Localizer.Expression_contains_an_empty_group_ }, messages);

                AddGroup(q, QRoot(q));
                // A null value leaves the sender clause without a value, and the next clause gets
                // soon, which is no date.
                AddClause(q, QRoot(q), F.SENDER, "=", null);
                AddClause(q, QRoot(q), F.SUBMITTIME, "<", "soon");
                messages.Clear();
                Assert.False(q.Validate(ref messages));
                // Messages come one per fault in this order: the added empty group, the empty
                // sender value, then the bad date.
                Assert.Equal(new[] { Localizer.Expression_contains_an_empty_group_, string.Format(Localizer.Empty_value_for_the__0__is_not_valid_, F.SENDER),
                    string.Format(Localizer._0__is_not_recognized_as_valid_date___time_string_, "soon") }, messages);

                var ran = false;
                q.QuerySearch += (s, e) => ran = true;
                // Find shows all messages in one box, each followed by a line break, and raises no
                // QuerySearch.
                Assert.Equal(string.Concat(messages.Select(m => m + Environment.NewLine)), Message(() => Press(q, "toolStripButtonFind")));
                Assert.False(ran);
            }
        }

        [Fact]
        public void WindowSaysSoWithNothingFocusedAProjectNotYetIndexedOrAMalformedRegEx()
        {
            var p = Indexed();
            InWindow(f =>
            {
                AddClause(f.QueryForm, QRoot(f.QueryForm), F.BODY, "=", "walrus");
                // The node without a Tag is focused, so Find has no project, file or folder to
                // search.
                Focus(f, t => t == null);
                Assert.Equal(Localizer.Select_a_project__a_file_or_a_folder_to_search_in_, Message(() => Press(f.QueryForm, "toolStripButtonFind")));
                Focus(f, t => t is Project x && x.ProjectName == "Empty");
                // The Empty project exists but has nothing indexed, so Find stops with this
                // message and the results stay empty.
                Assert.Equal(Localizer.The_project_is_not_indexed_yet_, Message(() => Press(f.QueryForm, "toolStripButtonFind")));
                Assert.Empty(f.Results.Items);
                // A malformed RegEx gives the query's own message; corrected, it searches.
                Focus(f, t => t == p);
                // This RegEx row comes after the body=walrus row, so the two are joined by AND.
                var regex = AddClause(f.QueryForm, QRoot(f.QueryForm), F.SENDER, "RegEx", "al(");
                // The unclosed parenthesis in al( makes Find show a message containing
                // end-of-string instead of listing results.
                Assert.Contains("end-of-string", Message(() => Press(f.QueryForm, "toolStripButtonFind")));
                regex.SetValue(2, "al.*");
                Press(f.QueryForm, "toolStripButtonFind");
                // With al.* the two rows together match one message: body walrus and a sender
                // starting with al.
                Assert.Equal(new[] { "alice" }, Senders(f));
            });
        }

        [Fact]
        public void SearchScopeFollowsTheFocusedNodeAndTheSubfolderToggle()
        {
            var p = Indexed();
            InWindow(f =>
            {
                // A subject RegEx of .* matches every message, so each result set below differs
                // only by scope.
                AddClause(f.QueryForm, QRoot(f.QueryForm), F.SUBJECT, "RegEx", ".*");
                Focus(f, t => t == p);
                Press(f.QueryForm, "toolStripButtonFind");
                Assert.Equal(new[] { "alice", "carol", "dave", "erin" }, Senders(f));
                // RunSearch runs the query shown in the form again over the newly focused node,
                // here the PST with its two messages.
                Focus(f, t => t is FileResource r && r.Path.EndsWith("w.pst"));
                f.RunSearch();
                Assert.Equal(new[] { "alice", "carol" }, Senders(f));
                // The directory resource holds only the .eml message.
                Focus(f, t => t is DirectoryResource);
                f.RunSearch();
                Assert.Equal(new[] { "dave" }, Senders(f));
                Focus(f, t => t is MailFolder m && m.Name == "Inbox");
                // With subfolders off, Inbox gives only its own message, not the one in Inbox\Sub.
                f.ProjectsTree.IncludeMailFolderSubfolders = false;
                f.RunSearch();
                Assert.Equal(new[] { "alice" }, Senders(f));
                // The toggle runs the shown search again.
                f.ProjectsTree.IncludeMailFolderSubfolders = true;
                Assert.Equal(new[] { "alice", "carol" }, Senders(f));
                Focus(f, t => t is MailFolder m && m.Name == "Sub");
                // Sub has no subfolders, so turning the toggle off reruns the search and still
                // finds its one message.
                f.ProjectsTree.IncludeMailFolderSubfolders = false;
                Assert.Equal(new[] { "carol" }, Senders(f));
            });
        }
    }
}
