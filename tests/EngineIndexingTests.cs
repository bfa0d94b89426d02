/*
 * Engine tests, background indexing: IndexingManager's thread, saving the projects when stopped,
 * a large PST, a changed and a removed file, a failed file rolled back, a file removed while or after it is
 * indexed and one deleted while queued (ResourceWatcher, Indexer).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MailIndexer.IndexingResource;
using MailIndexer.UI;
using Xunit;
using static MailIndexer.Tests.EngineMail;

namespace MailIndexer.Tests
{
    public partial class EngineTests
    {
        /// <summary>Runs last (EngineOrderer): Stop ends the Indexer for the rest of the process.</summary>
        [Fact]
        public void IndexingManagerIndexesEveryMessageAndSavesProjectsWhenStopped()
        {
            // Fresh starts each test from a new, empty projects file and hands it to the watcher,
            // so Projects.Single below can only find the project made here.
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Managed");
            // Both messages sit in one MBOX file, so the first file counted as indexed already has
            // to hold both of them.
            pm.AddFileToProject(p.Uid, Mbox(Path.Combine(Root, "managed.mbox"),
                Msg("gina@example.com", "News", "colleague joins", "2023-12-01 10:00:00"),
                Msg("hank@example.com", "Team", "pizza again", "2023-12-24 10:00:00")));

            // Start indexes on the manager's own thread, whereas Pass runs the watcher and the
            // indexer on the test thread.
            IndexingManager.Instance.Start();
            var sw = Stopwatch.StartNew();
            // The loop polls every 200 ms and gives up after 60 seconds, after which the asserts
            // below fail instead of the test hanging.
            while (p.ProjectStatus.IndexedCount < 1 && sw.Elapsed.TotalSeconds < 60)
                Thread.Sleep(200);
            IndexingManager.Instance.Stop();

            // The status and the count are read back from the projects file on disk, so they can
            // only be right if Stop saved them.
            pm.LoadProjects();
            var q = pm.Projects.Single();
            Assert.Equal((IndexingStatus.Indexed, 2L), (FileRes(q, "managed.mbox").Status, FileRes(q, "managed.mbox").TotalItems));
            // Only hank's message says pizza; Find names each message found by the part of its
            // sender's address before the @.
            Assert.Equal(new[] { "hank" }, Find(q, G(C(MessageIndexingFields.BODY, ComparisonOperator.EQ, "pizza"))));
        }

        /// <summary>Thousands of messages in nested folders: their entry ids share long prefixes in the index.</summary>
        [Fact]
        public void LargePstWithNestedFoldersIsIndexedWhole()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Large");
            var folders = new[] { "Inbox/", "Inbox/Projects/", "Inbox/Projects/Old/" };
            // The folder is picked by i % 3, so m4 goes to Inbox/Projects/; of the 2500 messages,
            // 834 land in Inbox and 833 in each subfolder.
            pm.AddFileToProject(p.Uid, Pst(Path.Combine(Root, "large.pst"), Enumerable.Range(0, 2500)
                .Select(i => (folders[i % 3] + "m" + i + ".eml", Msg("u" + i + "@example.com", "Note " + i, "words " + i, "2024-01-01 10:00:00"))).ToArray()));
            // A single Pass has to read the whole store; a partial read would leave the count
            // short of 2500.
            Pass();
            Assert.Equal(2500, p.ProjectStatus.IndexedMailCount);
        }

        [Fact]
        public void ChangedFileIsReindexedAndRemovedFileLeavesTheIndex()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Changing");
            // Eml returns the path it wrote to, so the same file can be rewritten below.
            var path = Eml(Path.Combine(Root, "changing.eml"), Msg("alice@example.com", "s", "apple", "2024-01-01 00:00:00"));
            pm.AddFileToProject(p.Uid, path);
            Pass();
            // The regular expression matches either version's body, so one search shows which
            // version the index holds.
            var body = G(C(MessageIndexingFields.BODY, ComparisonOperator.REG_EXP, "apple|cherry"));
            Assert.Equal(new[] { "alice" }, Find(p, body));

            // Rewriting the file changes its write time and size, so the watcher raises
            // FileChanged, which EngineMail joins to Indexer.Reindex.
            Eml(path, Msg("carol@example.com", "s", "cherry tree", "2024-01-01 00:00:00"));
            Pass();
            Assert.Equal(new[] { "carol" }, Find(p, body));
            // One file and one message: the reindex replaced alice's message instead of adding
            // carol's next to it.
            Assert.Equal((1, 1L), (p.ProjectStatus.IndexedCount, p.ProjectStatus.IndexedMailCount));

            // Deleting from disk raises FileRemoved, joined to RemoveFromIndex, and the file also
            // leaves the project, which is why IsEmpty holds.
            File.Delete(path);
            Pass();
            Assert.Empty(Find(p, body));
            Assert.True(p.IsEmpty);
            Assert.Equal((0, 0, 0L), (p.ProjectStatus.TotalCount, p.ProjectStatus.IndexedCount, p.ProjectStatus.IndexedMailCount));
        }

        [Fact]
        public void FailedFileIsRolledBackAndRecorded()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Rollback");
            var path = Pst(Path.Combine(Root, "rollback.pst"), ("Inbox/c.eml", Msg("erin@example.com", "Invoice", "payment", "2024-04-01 12:00:00")));
            var res = pm.AddFileToProject(p.Uid, path);
            Pass();
            // The indexed PST becomes text that is not a ZIP, so reading it on the reindex fails
            // as a damaged file.
            File.WriteAllText(path, "damaged, no longer a zip archive");
            pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "good.eml"), Msg("finn@example.com", "Invoice", "paid", "2024-04-02 12:00:00")));
            var bad = Path.Combine(Root, "new.pst");
            File.WriteAllText(bad, "not a zip archive either");
            // This file fails on its very first indexing, unlike rollback.pst, which failed on a
            // reindex.
            pm.AddFileToProject(p.Uid, bad);
            Pass();
            // res is the resource object that AddFileToProject returned, so its status is read on
            // the live object.
            Assert.Equal(IndexingStatus.IndexingError, res.Status);
            // good.eml is indexed; rollback.pst and new.pst are the two files in error.
            Assert.Equal((1, 2), (p.ProjectStatus.IndexedCount, p.ProjectStatus.InError));
            // The delete that preceded the failed reading is rolled back with it, and a good file indexed before it and before a new file that fails stays.
            Assert.Equal(new[] { "erin", "finn" }, Find(p, G(C(MessageIndexingFields.SUBJECT, ComparisonOperator.EQ, "invoice"))));
        }

        /// <summary>A file removed from its project while it is being reindexed leaves the index and the counts.</summary>
        [Fact]
        public void FileRemovedWhileBeingIndexedLeavesTheIndex()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("RemovedWhileIndexing");
            var path = Eml(Path.Combine(Root, "removed-while-indexing.eml"), Msg("alice@example.com", "s", "apple", "2024-01-01 00:00:00"));
            var res = pm.AddFileToProject(p.Uid, path);
            Pass();
            Eml(path, Msg("carol@example.com", "s", "cherry tree", "2024-01-01 00:00:00"));
            // The handler removes the file just as its status turns to IndexingInProgress, which
            // is in the middle of the reindex run by the next Pass.
            res.StatusChanged += (s, e) => { if (res.Status == IndexingStatus.IndexingInProgress) pm.RemoveResourceFromProject(p.Uid, res); };
            Pass();
            Assert.Empty(Find(p, G(C(MessageIndexingFields.BODY, ComparisonOperator.REG_EXP, "apple|cherry"))));
            // No count keeps the removed file, not even as an error.
            Assert.Equal((0, 0, 0, 0L), (p.ProjectStatus.TotalCount, p.ProjectStatus.IndexedCount, p.ProjectStatus.InError, p.ProjectStatus.IndexedMailCount));
        }

        /// <summary>A remove asked for once a file is read stops no other file.</summary>
        [Fact]
        public void FileRemovedAfterItsReadingStopsNoOtherFile()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("RemovedAfterReading");
            var a = pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "read-then-removed.eml"), Msg("dora@example.com", "s", "plum", "2024-01-01 00:00:00")));
            pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "read-next.eml"), Msg("eve@example.com", "s", "plum", "2024-01-01 00:00:00")));
            // The remove comes as soon as dora's file is Indexed, while read-next.eml may still be
            // waiting for its turn.
            a.StatusChanged += (s, e) => { if (a.Status == IndexingStatus.Indexed) pm.RemoveResourceFromProject(p.Uid, a); };
            Pass();
            Assert.Equal(new[] { "eve" }, Find(p, G(C(MessageIndexingFields.BODY, ComparisonOperator.EQ, "plum"))));
        }

        /// <summary>A queued file deleted before its turn fails alone; the files after it are indexed.</summary>
        [Fact]
        public void FileDeletedWhileQueuedFailsAlone()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("DeletedWhileQueued");
            var gone = pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "deleted-while-queued.eml"), Msg("gil@example.com", "s", "quince", "2024-01-01 00:00:00")));
            pm.AddFileToProject(p.Uid, Eml(Path.Combine(Root, "queued-after.eml"), Msg("kim@example.com", "s", "quince", "2024-01-01 00:00:00")));
            // The watcher runs alone so both files are queued; the delete then comes before the
            // Indexer reads them, which one Pass would not allow.
            ResourceWatcher.Instance.Execute();
            File.Delete(gone.Path);
            Indexer.Instance.Execute();
            // The missing file fails, yet kim's file, queued after it, is still searchable.
            Assert.Equal(IndexingStatus.IndexingError, gone.Status);
            Assert.Equal(new[] { "kim" }, Find(p, G(C(MessageIndexingFields.BODY, ComparisonOperator.EQ, "quince"))));
            // The later Pass lets the watcher see the deleted file gone, after which the counts
            // hold kim's file alone and no error.
            Pass();
            Assert.Equal((1, 1, 0), (p.ProjectStatus.TotalCount, p.ProjectStatus.IndexedCount, p.ProjectStatus.InError));
        }

        /// <summary>A folder's counts and the project's through a reindex, a failure and its Restart, a watched add and a delete on disk.</summary>
        [Fact]
        public void FolderCountsFollowReindexRestartAddAndDelete()
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Counts");
            // Attachments are indexed too, so broken.pdf is read along with its message.
            p.IndexAttachments = true;
            var dir = Dir("counts");
            // store is a function so the very same PST can be written again after the Restart.
            Func<string> store = () => Pst(Path.Combine(dir, "a.pst"), ("Inbox/x.eml", Msg("xia@example.com", "bad", "b", "2024-01-01 10:00:00", ("broken.pdf", new byte[] { 1, 2, 3 }))));
            store();
            var b = Eml(Path.Combine(dir, "b.eml"), Msg("bob@example.com", "b", "banana", "2024-01-01 00:00:00"));
            var d = pm.AddDirectoryToProject(p.Uid, dir);
            Pass();
            var a = FileRes(p, "a.pst");
            // The tuple holds the total files, the indexed files, the files in error and the
            // indexed messages, in that order.
            Func<ProjectManagement.ProjectStatus, (int, int, int, long)> counts = s => (s.TotalCount, s.IndexedCount, s.InError, s.IndexedMailCount);
            Assert.Equal((2, 2, 0, 2L), counts(d.DirectoryStatus));

            File.WriteAllText(a.Path, "damaged");
            Pass();
            // With a.pst damaged, only b.eml and its one message still count, next to one file in
            // error.
            Assert.Equal((2, 1, 1, 1L), counts(d.DirectoryStatus));
            using (var w = new TreeWindow())
            {
                w.Focus(a);
                // restartIndexing is invoked on the tree while a is focused.
                Call(w.Tree, "restartIndexing");
            }
            // These counts are checked right after the Restart, before the store is rewritten and
            // before any Pass runs.
            Assert.Equal((2, 2, 0, 2L), counts(d.DirectoryStatus));
            store();
            Pass();
            // Once the store is rewritten and indexed again, a keeps exactly one recorded error.
            Assert.Single(a.Errors);

            // c.eml is never added through the project manager; the watcher finds it in the
            // watched directory.
            Eml(Path.Combine(dir, "c.eml"), Msg("cid@example.com", "c", "cherry", "2024-01-02 00:00:00"));
            Pass();
            Assert.Equal((3, 3, 0, 3L), counts(d.DirectoryStatus));
            File.Delete(b);
            Pass();
            Assert.Equal((2, 2, 0, 2L), counts(d.DirectoryStatus));
            // Deleting b.eml lowers the folder's counts, and the project's counts match them.
            Assert.Equal((2, 2, 0, 2L), counts(p.ProjectStatus));
        }
    }
}
