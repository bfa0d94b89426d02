/*
 * Tests of the rules the mail library's jobs rest on: cancel in the middle of a file, a message that
 * fails to read reported and skipped, the busy refusal, the source format rules, dates that don't
 * parse, ExportBodyHTML's rewritten references and CollectList's counting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Zaltenor.Mail.Details;
using Zaltenor.Toys;
using static MailIndexer.Tests.EngineMail;

namespace Zaltenor.Mail.Tests
{
    /// <summary>
    /// Tests in the Library collection run one after another under xUnit.
    /// </summary>
    [Collection("Library")]
    public class LibraryRuleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test. Each test therefore gets its own directory
        /// named by a fresh GUID, which Dispose removes with all its content afterwards.
        /// </summary>
        private readonly string dir = Dir(Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CancelInTheMiddleStopsTheFile()
        {
            string pst = Pst(Path.Combine(dir, "a.pst"), ("a.eml", Message("1")), ("Inbox/b.eml", Message("2")), ("Inbox/c.eml", Message("3")));
            var manager = new MailManagerEx();
            int read = 0;
            // The handler sets Cancel on the second message. The read stops there, the third
            // message is never reported, and the call returns false.
            manager.OnMailRead += (s, e) => e.Cancel = ++read == 2;
            string err = null;
            var folders = new List<Folder>();

            Assert.False(manager.MailItemsFromFileNew(pst, ref err, ref folders, false));
            Assert.Equal(2, read);
        }

        [Fact]
        public void AMessageThatFailsToReadIsReportedAndSkipped()
        {
            // The middle entry carries no message.
            string pst = Pst(Path.Combine(dir, "a.pst"), ("a.eml", Message("1")), ("b.eml", null), ("c.eml", Message("3")));
            var manager = new MailManagerEx();
            var results = new List<MailReadEventArgs>();
            manager.OnMailRead += (s, e) => results.Add(e);
            string err = null;
            var folders = new List<Folder>();

            // The call still succeeds. The failed entry comes through OnMailRead in its place in
            // the order, flagged as an error, with no MailItem but with the exception. The
            // messages around it are read.
            Assert.True(manager.MailItemsFromFileNew(pst, ref err, ref folders, false));
            Assert.Equal(new[] { false, true, false }, results.Select(r => r.IsReadItemError).ToArray());
            Assert.Null(results[1].MailItem);
            Assert.NotNull(results[1].ReadItemException);
        }

        [Fact]
        public void ASecondCollectionWhileOneRunsIsRefused()
        {
            var manager = new MailManager();
            string eml = Eml(Path.Combine(dir, "a.eml"), Message("1"));
            Exception refused = null;
            // The handler runs during the first collection and tries a second one on the same
            // manager. The null check keeps it to one attempt.
            manager.ProgressStep += (s, e) =>
            {
                if (refused == null)
                    refused = Record.Exception(() => manager.CollectHeaders(new[] { eml }, new List<MailHeader>()));
            };
            manager.CollectHeaders(new[] { eml }, new List<MailHeader>());
            // The refusal is a WarningException. A new manager is not affected, and the same
            // manager works again once its first collection has ended.
            Assert.IsType<WarningException>(refused);
            Assert.Equal(1, new MailManager().CollectHeaders(new[] { eml }, new List<MailHeader>()));
            Assert.Equal(1, manager.CollectHeaders(new[] { eml }, new List<MailHeader>()));
        }

        [Fact]
        public void SourceFormatsFollowTheReaderAndTheExtension()
        {
            var manager = new MailManager();
            var headers = new List<MailHeader>();
            manager.CollectHeaders(new[] {
                Pst(Path.Combine(dir, "a.pst"), ("x.eml", Message("p"))), Pst(Path.Combine(dir, "a.ost"), ("x.eml", Message("o"))),
                Mbox(Path.Combine(dir, "a.mbox"), Message("m")), Eml(Path.Combine(dir, "a.eml"), Message("e")), MsgFile(Path.Combine(dir, "a.msg"), "ann@example.com", "s", "b") }, headers);

            // Headers come in the order of the files. An OST reports PST as its format and OST
            // only as its sub-format.
            Assert.Equal(new[] { MailFileFormat.PST, MailFileFormat.PST, MailFileFormat.MBOX, MailFileFormat.EML, MailFileFormat.MSG },
                headers.Select(h => h.SourceFormat).ToArray());
            Assert.Equal(MailFileFormat.OST, headers[1].SourceSubFormat);
            // Container formats give each message an EntryId, while single EML and MSG files leave
            // it empty.
            Assert.Equal(new[] { true, true, true, false, false }, headers.Select(h => h.EntryId != "").ToArray());
            // An OST message opens again by its link, as a PST one does.
            using (var item = manager.LoadMail(headers[1]))
                Assert.Equal("o", item.Header.Subject);
            // A link that names the OST format is read from its store too.
            var ost = new MailLink { SourcePath = headers[1].SourcePath, EntryId = headers[1].EntryId, SourceFormat = MailFileFormat.OST };
            using (var item = manager.LoadMail(ost))
                Assert.Equal("o", item.Header.Subject);
            // SaveMail through the OST link writes a loadable EML of the same message.
            manager.SaveMail(ost, Path.Combine(dir, "o.eml"));
            Assert.Equal("o", MimeKit.MimeMessage.Load(Path.Combine(dir, "o.eml")).Subject);
        }

        [Fact]
        public void DatesThatDontParseGiveMinValue()
        {
            // The six fields are read as day, month, year, hour, minute and second. Too few
            // fields, too many, or a day that doesn't exist (31 February) all give MinValue.
            Assert.Equal(DateTime.MinValue, MailItem._ExtractDateTime("a b"));
            Assert.Equal(DateTime.MinValue, MailItem._ExtractDateTime("31 02 2024 10 00 00"));
            Assert.Equal(DateTime.MinValue, MailItem._ExtractDateTime("06 05 2024 07 08 09 00"));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), MailItem._ExtractDateTime("06 05 2024 07 08 09"));
            // A string that is no date at all also gives MinValue.
            Assert.Equal(DateTime.MinValue, DirectMailItem.ConvertToLocalTime("@ActiveSync:BOSTONREAD:"));

            var m = Message("no date");
            m.Headers.Remove(MimeKit.HeaderId.Date);
            MailHeader h = new MailManager().LoadMailHeader(Eml(Path.Combine(dir, "a.eml"), m));
            // Without a Date header, the header reports no submit time and holds MinValue.
            Assert.False(h.HasSubmitTime);
            Assert.Equal(DateTime.MinValue, h.SubmitTime);
        }

        [Fact]
        public void ExportBodyHTMLSavesInlineImagesBesideAndRewritesTheirReferences()
        {
            string eml = Eml(Path.Combine(dir, "h.eml"), Message("html", true));
            string html = Path.Combine(dir, "out", "body.html");
            Directory.CreateDirectory(Path.GetDirectoryName(html));
            using (var item = new MailManager().LoadMail(eml, "", MailFileFormat.EML))
                item.ExportBodyHTML(html);

            string body = File.ReadAllText(html);
            // No cid: reference is left. The image is saved next to the HTML under the name logo_
            // plus 32 lowercase hex digits plus .png, and src points to that file, which has the
            // same bytes.
            Assert.DoesNotContain("cid:", body);
            string src = Regex.Match(body, "src=\"([^\"]+)\"").Groups[1].Value;
            Assert.Matches("^logo_[0-9a-f]{32}\\.png$", src);
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(dir, "out", src)));
        }

        [Fact]
        public void CollectListCountsSingleFilesAndLinkedMessagesButNotWholeContainers()
        {
            // CollectList keeps one entry per path. The two links to c.pst merge their EntryIds,
            // and the link with an empty EntryId marks d.pst to be loaded whole.
            var list = new CollectList();
            list.Add("a.pst");
            list.Add("b.eml");
            list.Add(new MailLink { SourcePath = "c.pst", EntryId = "x", SourceFormat = MailFileFormat.PST });
            list.Add(new MailLink { SourcePath = "c.pst", EntryId = "y", SourceFormat = MailFileFormat.PST });
            list.Add(new MailLink { SourcePath = "d.pst", EntryId = "", SourceFormat = MailFileFormat.PST });

            // The Count property adds b.eml and the two linked messages, giving 3, and leaves out
            // the whole containers a.pst and d.pst. The LINQ Count enumerates the four path
            // entries.
            Assert.Equal(3, list.Count);
            Assert.Equal(new[] { "x", "y" }, list.FindPath("c.pst").Entries);
            Assert.True(list.FindPath("d.pst").LoadAll);
            Assert.Equal(4, list.Count());
        }
    }
}
