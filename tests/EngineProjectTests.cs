/*
 * Engine tests, projects: create, rename, save and load back, name rules, duplicate refusal,
 * deletion, a corrupt projects file, and the status counts (ProjectManager, Projects, Project).
 */
using System;
using System.IO;
using System.Linq;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using Xunit;
using static MailIndexer.Tests.EngineMail;

namespace MailIndexer.Tests
{
    [Collection("Engine")]
    [TestCaseOrderer("MailIndexer.Tests.EngineOrderer", "Tests")]
    public partial class EngineTests
    {
        /// <summary>
        /// A project survives a round trip through the projects file. It keeps the name it had at
        /// save time, its Uid, its IndexAttachments flag and the indexing results of a directory
        /// and a PST.
        /// </summary>
        [Fact]
        public void ProjectIsCreatedIndexedRenamedSavedAndLoadedBack()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Alpha");
            // With attachments indexed, bad.pdf below goes through conversion. Its text is not a
            // PDF, so conversion fails. The test expects that failure to be recorded on a.eml,
            // while the file still counts as Indexed and InError stays 0.
            p.IndexAttachments = true;
            var dir = Dir("alpha");
            Eml(Path.Combine(dir, "a.eml"), Msg("alice@example.com", "Hello", "word", "2024-01-15 10:30:00", Att("bad.pdf", "not a pdf")));
            pm.AddDirectoryToProject(p.Uid, dir);
            pm.AddFileToProject(p.Uid, Pst(Path.Combine(Root, "alpha.pst"),
                ("Inbox/c.eml", Msg("erin@example.com", "One", "x", "2024-04-01 12:00:00")),
                ("Inbox/Archive/d.eml", Msg("frank@example.com", "Two", "y", "2024-04-20 12:00:00"))));
            Pass();
            // The rename comes after indexing and before saving, so the loaded project must carry
            // the new name together with the old Uid.
            p.ProjectName = "Beta";
            pm.SaveProjects();

            pm.LoadProjects();
            // Single also checks that loading yields exactly the one saved project.
            var q = pm.Projects.Single();
            Assert.Equal(("Beta", p.Uid, true), (q.ProjectName, q.Uid, q.IndexAttachments));
            // TotalCount and IndexedCount of 2 are a.eml and alpha.pst. IndexedMailCount is 1
            // message in a.eml plus 2 in the PST, giving 3.
            Assert.Equal((2, 2, 0, 3L), (q.ProjectStatus.TotalCount, q.ProjectStatus.IndexedCount, q.ProjectStatus.InError, q.ProjectStatus.IndexedMailCount));
            var eml = FileRes(q, "a.eml");
            Assert.Equal(IndexingStatus.Indexed, eml.Status);
            Assert.Equal("bad.pdf", eml.Errors.Single().AttachmentName);
            var pst = FileRes(q, "alpha.pst");
            Assert.Equal((IndexingStatus.Indexed, 2L), (pst.Status, pst.TotalItems));
            var inbox = pst.MailFolders.Single();
            // PST folder paths start with a backslash and nest. Inbox's TotalEmailCount of 2 takes
            // c.eml together with d.eml from its Archive subfolder.
            Assert.Equal(("\\Inbox", "\\Inbox\\Archive", 2L), (inbox.Path, inbox.SubFolders.Single().Path, inbox.TotalEmailCount));
        }

        [Fact]
        public void ProjectNamesFollowTheRulesAndAreUnique()
        {
            var pm = Fresh();
            // Spaces, digits, underscores, hyphens and dots are allowed. The rejected names below
            // are empty, hold a slash or a colon, or run to 257 characters.
            Assert.True(Project.ValidateProjectName("Mail 2024_a-b.c"));
            foreach (var bad in new[] { "", "a/b", "x:y", new string('x', 257) })
                Assert.Throws<ArgumentException>(() => pm.CreateIndexingProject(bad));
            pm.CreateIndexingProject("Inbox");
            // Names are compared trimmed and without regard to case, so " INBOX " clashes with
            // Inbox.
            var e = Assert.Throws<ArgumentException>(() => pm.CreateIndexingProject(" INBOX "));
            Assert.Equal(Localizer.Project_with_the_same_name_already_exists_, e.Message);
            // The refused create leaves the list unchanged.
            Assert.Equal(1, pm.Projects.Count);
        }

        [Fact]
        public void PathHeldByThisOrAnotherProjectIsRefused()
        {
            var pm = Fresh();
            var dir = Dir("dup");
            var eml = Eml(Path.Combine(dir, "x.eml"), Msg("a@example.com", "s", "b", "2024-01-01 00:00:00"));
            var p1 = pm.CreateIndexingProject("P1");
            var p2 = pm.CreateIndexingProject("P2");
            pm.AddDirectoryToProject(p1.Uid, dir);
            // The file lies inside the directory p1 already holds, so adding it alone is refused.
            // Adding the directory again, to p1 or to p2, is refused too. The refusal's message
            // names the project that holds the path.
            Assert.Throws<ResourceAlreadyExistsInProjectException>(() => pm.AddFileToProject(p1.Uid, eml));
            Assert.Throws<ResourceAlreadyExistsInProjectException>(() => pm.AddDirectoryToProject(p1.Uid, dir));
            Assert.Throws<ResourceAlreadyExistsInProjectException>(() => pm.AddDirectoryToProject(p2.Uid, dir));
            var e = Assert.Throws<ResourceAlreadyExistsInProjectException>(() => pm.AddFileToProject(p2.Uid, eml));
            Assert.Contains("P1", e.Message);
            var txt = Path.Combine(Root, "x.txt");
            File.WriteAllText(txt, "x");
            // A plain .txt file is refused by its extension, with ArgumentException rather than
            // the duplicate exception.
            var ex = Assert.Throws<ArgumentException>(() => pm.AddFileToProject(p2.Uid, txt));
            Assert.Equal(Localizer.File_extension_is_not_supported_, ex.Message);
            // A mailbox file named Inbox with no extension is accepted.
            var tb = Path.Combine(Dir("thunderbird"), "Inbox");
            Mbox(tb, Msg("a@example.com", "s", "b", "2024-01-01 00:00:00"));
            pm.AddFileToProject(p2.Uid, tb);
            // Each refused add left nothing behind: p1 has only its directory's one file and p2
            // only the mailbox.
            Assert.Equal((1, 1), (p1.ProjectStatus.TotalCount, p2.ProjectStatus.TotalCount));
        }

        [Fact]
        public void DeletingProjectCancelsItsQueuedWorkAndDeletesItsIndex()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Doomed");
            var res = pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "doomed.eml"), Msg("a@example.com", "s", "b", "2024-01-01 00:00:00")));
            Pass();
            Assert.True(Directory.Exists(p.DatabaseLocation));
            // A second job for the same resource is queued before removal. Running the queue
            // afterwards must not bring the index directory back.
            Indexer.Instance.AddToIndex(res, p);
            pm.RemoveProject(p.Uid);
            Assert.False(Directory.Exists(p.DatabaseLocation));
            Indexer.Instance.Execute();
            Assert.False(Directory.Exists(p.DatabaseLocation));
            Assert.Equal(0, pm.Projects.Count);
        }

        [Fact]
        public void CorruptProjectsFileIsReported()
        {
            var pm = Fresh();
            // Truncated XML makes the projects file unreadable, and the exception must name the
            // file's path.
            File.WriteAllText(Projects.ProjectsFilePath, "<Projects><broken");
            var e = Assert.Throws<UnableToLoadProjectsFileException>(() => pm.LoadProjects());
            Assert.Contains(Projects.ProjectsFilePath, e.Message);
            // After NewProjects, loading works again and finds no projects.
            pm.NewProjects();
            pm.LoadProjects();
            Assert.Equal(0, pm.Projects.Count);
        }

        [Fact]
        public void StatusCountsFollowAddIndexErrorAndRemove()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Counts");
            var good = pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "good.eml"), Msg("a@example.com", "s", "b", "2024-01-01 00:00:00")));
            var broken = Path.Combine(Root, "broken.pst");
            File.WriteAllText(broken, "not a zip");
            var bad = pm.AddFileToProject(p.Uid, broken);
            // s is read once and checked again later, so the counts must change on this same
            // status object.
            var s = p.ProjectStatus;
            // Before indexing, both files are counted and neither is indexed yet.
            Assert.Equal((2, 0, 0, 2), (s.TotalCount, s.IndexedCount, s.InError, s.NotIndexedCount));
            Pass();
            // The PST whose bytes are not a readable store ends in IndexingError with a message.
            // The EML gives one indexed file and its one message.
            Assert.Equal((2, 1, 1, 0, 1L), (s.TotalCount, s.IndexedCount, s.InError, s.NotIndexedCount, s.IndexedMailCount));
            Assert.Equal(IndexingStatus.IndexingError, bad.Status);
            Assert.False(string.IsNullOrEmpty(bad.ErrorMessage));
            // Removing a resource takes its share out of every count, both the error and the
            // indexed messages.
            pm.RemoveResourceFromProject(p.Uid, bad);
            Assert.Equal((1, 1, 0), (s.TotalCount, s.IndexedCount, s.InError));
            pm.RemoveResourceFromProject(p.Uid, good);
            Assert.Equal((0, 0, 0L), (s.TotalCount, s.IndexedCount, s.IndexedMailCount));
        }

        [Fact]
        public void StatusChangeAtAnyDepthReachesTheProjectOnceAlsoAfterLoad()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Depth");
            var dir = Dir("depth");
            Eml(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "a", "b")).FullName, "deep.eml"), Msg("a@example.com", "s", "b", "2024-01-01 00:00:00"));
            pm.AddDirectoryToProject(p.Uid, dir);
            pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "top.eml"), Msg("a@example.com", "s", "b", "2024-01-01 00:00:00")));
            int n = 0;
            // n counts status events raised at the project level.
            pm.Projects.ProjectStatusChanged += (s, e) => n++;
            // A change three directory levels deep raises exactly one event at the project.
            FileRes(p, "deep.eml").Status = IndexingStatus.Queued;
            Assert.Equal(1, n);
            pm.SaveProjects();
            pm.LoadProjects();
            var q = pm.Projects.Single();
            // After the load, each of the next two changes must add exactly one to n, taking it
            // from 1 to 3. A change that reached the project twice, or through both handlers,
            // would give more.
            pm.Projects.ProjectStatusChanged += (s, e) => n++;
            FileRes(q, "deep.eml").Status = IndexingStatus.Queued;
            FileRes(q, "top.eml").Status = IndexingStatus.Queued;
            Assert.Equal(3, n);
        }

        [Fact]
        public void FolderAppearingInsideAWatchedFolderIsAddedAndIndexed()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Grow");
            var dir = Dir("grow");
            pm.AddDirectoryToProject(p.Uid, dir);
            // This pass runs over a directory that is still empty.
            Pass();
            // The new subfolder and its message are made without any further Add call, and the
            // next pass must find and index them.
            Eml(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "new")).FullName, "n.eml"), Msg("a@example.com", "s", "b", "2024-01-01 00:00:00"));
            Pass();
            Assert.Equal((1, 1), (p.ProjectStatus.TotalCount, p.ProjectStatus.IndexedCount));
        }
    }
}
