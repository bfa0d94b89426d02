/*
 * Engine tests, search: SearcherEx over group trees (each comparison and logical operator, dates,
 * attachment joins), on one project indexed once (a folder of EML, MSG and MHT files, a PST and an
 * OST stand-in, an MBOX file).
 */
using System;
using System.IO;
using System.Linq;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.UI;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig.Writer;
using W = DocumentFormat.OpenXml.Wordprocessing;
using X = DocumentFormat.OpenXml.Spreadsheet;
using Xunit;
using static MailIndexer.Tests.EngineMail;
using F = MailIndexer.MessageIndexingFields;
using CO = MailIndexer.UI.ComparisonOperator;
using LO = MailIndexer.UI.LogicalOperator;

namespace MailIndexer.Tests
{
    public partial class EngineTests
    {
        /// <summary>
        /// Built once through Lazy and shared by every search test. It holds a directory of four
        /// single-message files, a PST with a nested folder, an MBOX of two messages and an OST of
        /// one: nine messages in all. It is indexed with attachments, so each attachment type
        /// carries its own word to search for.
        /// </summary>
        static readonly Lazy<Project> searched = new Lazy<Project>(() =>
        {
            var pm = Fresh();
            var p = pm.CreateIndexingProject("Search");
            p.IndexAttachments = true;
            var dir = Dir("search");
            // PdfPig writes a one-page PDF whose only text is "walrus".
            var pdf = new PdfDocumentBuilder();
            var font = pdf.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
            pdf.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("walrus", 12, new UglyToad.PdfPig.Core.PdfPoint(25, 700), font);
            var docx = new MemoryStream();
            // ToArray is called after the using block, once disposing the package has written it
            // into the stream.
            using (var w = WordprocessingDocument.Create(docx, WordprocessingDocumentType.Document))
                w.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("koala")))));
            var xlsx = new MemoryStream();
            using (var x = SpreadsheetDocument.Create(xlsx, SpreadsheetDocumentType.Workbook))
            {
                var wb = x.AddWorkbookPart();
                wb.Workbook = new X.Workbook();
                // The two cells hold indices 0 and 1 into the shared string table, so the words
                // reach the index only through that table.
                wb.AddNewPart<SharedStringTablePart>().SharedStringTable = new X.SharedStringTable(new X.SharedStringItem(new X.Text("quarterly")), new X.SharedStringItem(new X.Text("harbour")));
                wb.AddNewPart<WorksheetPart>().Worksheet = new X.Worksheet(new X.SheetData(new X.Row(new[] { "0", "1" }.Select(i => new X.Cell { DataType = X.CellValues.SharedString, CellValue = new X.CellValue(i) }))));
            }
            // Every attachment but bad.pdf holds one word found nowhere else, except "quarterly",
            // which the subject also holds. bad.pdf's text is not a PDF, so it fails to convert.
            Eml(Path.Combine(dir, "a.eml"), Msg("alice@example.com", "Quarterly budget", "the budget meeting is tomorrow", "2024-01-15 10:30:00",
                Att("notes.txt", "zebra crossing"), Att("plan.html", "<p>giraffe</p>"), Att("memo.rtf", @"{\rtf1\ansi hippo}"), ("scan.pdf", pdf.Build()), ("k.docx", docx.ToArray()), Att("bad.pdf", "no pdf"), Att("run.log", "lemur"), ("t.xlsx", xlsx.ToArray())));
            Eml(Path.Combine(dir, "b.eml"), Msg("carol@example.com", "Holiday plans", "beach trip in summer", "2024-03-02 08:00:00"));
            MsgFile(Path.Combine(dir, "e.msg"), "dave@example.com", "Lunch order", "pizza for everyone");
            var mht = Msg("fay@example.com", "Garden", "", "2024-02-10 10:00:00");
            // The body becomes HTML with an entity between two words. The OR test below expects
            // "orchid" to be found in fay's body.
            mht.Body = new MimeKit.TextPart("html") { Text = "<html><body><p>orchid&amp;garden</p></body></html>" };
            Eml(Path.Combine(dir, "f.mht"), mht);
            pm.AddDirectoryToProject(p.Uid, dir);
            pm.AddFileToProject(p.Uid, Pst(Path.Combine(Root, "search.pst"),
                ("Inbox/c.eml", Msg("erin@example.com", "Invoice march", "payment due", "2024-04-01 12:00:00", Att("list.txt", "kangaroo"), Att("trace.log", "lynx"))),
                ("Inbox/Archive/d.eml", Msg("frank@example.com", "Invoice april", "payment late", "2024-04-20 12:00:00"))));
            pm.AddFileToProject(p.Uid, Mbox(Path.Combine(Root, "search.mbox"),
                Msg("gina@example.com", "Team news", "new colleague joins", "2023-12-01 10:00:00"),
                Msg("hank@example.com", "Team lunch", "pizza again", "2023-12-24 10:00:00")));
            // The .ost file is written by the same Pst helper as the PST.
            pm.AddFileToProject(p.Uid, Pst(Path.Combine(Root, "search.ost"), ("Inbox/i.eml", Msg("ivan@example.com", "Note", "tulip field", "2024-02-11 10:00:00"))));
            Pass();
            return p;
        });

        /// <summary>
        /// S returns its arguments as an array, so expected results read as plain sender names.
        /// </summary>
        static string[] S(params string[] senders) => senders;

        [Fact]
        public void EachComparisonOperatorSelects()
        {
            var p = searched.Value;
            // EQ matches a word of the field without regard to case. "invoice" finds both "Invoice
            // march" and "Invoice april", and the sender clause below matches the whole address
            // written in other case.
            Assert.Equal(S("erin", "frank"), Find(p, G(C(F.SUBJECT, CO.EQ, "invoice"))));
            Assert.Equal(S("carol"), Find(p, G(C(F.SENDER, CO.EQ, "Carol@Example.com"))));
            Assert.Equal(S("carol"), Find(p, G(C(F.SUBJECT, CO.SW, "holi"))));
            // "piz+a" is a regular expression that matches "pizza" in dave's and hank's bodies.
            Assert.Equal(S("dave", "hank"), Find(p, G(C(F.BODY, CO.REG_EXP, "piz+a"))));
            Assert.Equal(S("fay", "ivan"), Find(p, G(C(F.BODY, CO.EQ, "orchid", LO.OR), C(F.BODY, CO.EQ, "tulip"))));
            // After 2024-03-01 come carol (03-02), erin (04-01) and frank (04-20). Before
            // 2024-01-01 come gina and hank, both from December 2023.
            Assert.Equal(S("carol", "erin", "frank"), Find(p, G(C(F.SUBMITTIME, CO.GT, "2024-03-01"))));
            Assert.Equal(S("gina", "hank"), Find(p, G(C(F.SUBMITTIME, CO.LT, "2024-01-01"))));
        }

        [Fact]
        public void DateClauseWithoutTimeTakesTheDayWithTimeTheSecond()
        {
            var p = searched.Value;
            // alice's message is from 2024-01-15 10:30:00. The date alone matches the whole day,
            // the full time matches that second only, and one minute later matches nothing.
            Assert.Equal(S("alice"), Find(p, G(C(F.SUBMITTIME, CO.EQ, "01/15/2024"))));
            Assert.Equal(S("alice"), Find(p, G(C(F.SUBMITTIME, CO.EQ, "01/15/2024 10:30:00"))));
            Assert.Empty(Find(p, G(C(F.SUBMITTIME, CO.EQ, "01/15/2024 10:31:00"))));
            // A date that only the general parse reads is a date without time all the same.
            Assert.Equal(S("alice"), Find(p, G(C(F.SUBMITTIME, CO.EQ, "1/15/2024"))));
            // A search that throws leaves no file of the index open.
            Func<int> mapped = () => File.ReadAllLines("/proc/self/maps").Count(l => l.Contains(p.DatabaseLocation));
            // The process's maps list each mapped file. The count of those under the index
            // directory must be the same before and after the failed search.
            var before = mapped();
            Assert.Throws<ArgumentException>(() => Find(p, G(C(F.SUBMITTIME, CO.EQ, "soon"))));
            Assert.Equal(before, mapped());
        }

        [Fact]
        public void LogicalOperatorsAndNestedGroupsCombine()
        {
            var p = searched.Value;
            // Two clauses with no operator given must both hold: a team subject and a pizza body
            // leave only hank.
            Assert.Equal(S("hank"), Find(p, G(C(F.SUBJECT, CO.EQ, "team"), C(F.BODY, CO.EQ, "pizza"))));
            Assert.Equal(S("alice", "carol"), Find(p, G(C(F.SUBJECT, CO.EQ, "budget", LO.OR), C(F.SUBJECT, CO.EQ, "holiday"))));
            // AND_NOT on a clause excludes what the next clause matches, so team news without
            // pizza is gina.
            Assert.Equal(S("gina"), Find(p, G(C(F.SUBJECT, CO.EQ, "team", LO.AND_NOT), C(F.BODY, CO.EQ, "pizza"))));
            // The inner group (invoice OR team) carries AND_NOT towards the pizza clause. That
            // gives erin, frank and gina and drops hank.
            var either = G(LO.AND_NOT, C(F.SUBJECT, CO.EQ, "invoice", LO.OR), C(F.SUBJECT, CO.EQ, "team"));
            Assert.Equal(S("erin", "frank", "gina"), Find(p, G(either, C(F.BODY, CO.EQ, "pizza"))));
            // A group whose rows were all removed is left out.
            var emptied = G(C(F.BODY, CO.EQ, "pizza"));
            emptied.GroupsAndClauses.Clear();
            // With the emptied group ignored, the result is that of the team clause alone.
            Assert.Equal(S("gina", "hank"), Find(p, G(C(F.SUBJECT, CO.EQ, "team"), emptied)));
        }

        [Fact]
        public void AttachmentClauseFindsTheMessageThroughItsAttachment()
        {
            var p = searched.Value;
            // Each word lives in one of alice's attachments, so a content clause finds the message
            // through it.
            foreach (var word in new[] { "zebra", "giraffe", "hippo", "walrus", "koala", "lemur", "quarterly", "harbour" })
                Assert.Equal(S("alice"), Find(p, G(C(AttachmentIndexingFields.CONTENT, CO.EQ, word))));
            Assert.Equal(S("erin"), Find(p, G(C(AttachmentIndexingFields.CONTENT, CO.EQ, "kangaroo"))));
            Assert.Equal(S("erin"), Find(p, G(C(AttachmentIndexingFields.CONTENT, CO.EQ, "lynx"))));
            // FILE_NAME matches notes.txt both by prefix and by whole name, written in other case.
            Assert.Equal(S("alice"), Find(p, G(C(AttachmentIndexingFields.FILE_NAME, CO.SW, "Notes"))));
            Assert.Equal(S("alice"), Find(p, G(C(AttachmentIndexingFields.FILE_NAME, CO.EQ, "Notes.txt"))));
            // zebra is in alice's attachment, not in carol's message, so holiday AND zebra matches
            // nothing.
            Assert.Empty(Find(p, G(C(F.SUBJECT, CO.EQ, "holiday"), C(AttachmentIndexingFields.CONTENT, CO.EQ, "zebra"))));
        }

        [Fact]
        public void AttachmentThatFailsToConvertIsRecordedWhileTheMessageIsIndexed()
        {
            var a = FileRes(searched.Value, "a.eml");
            Assert.Equal(IndexingStatus.Indexed, a.Status);
            var error = a.Errors.Single();
            Assert.Equal(("bad.pdf", Localizer.Error_converting_attachment_to_text_), (error.AttachmentName, error.ErrorMessage));
            // IndexedCount 7 counts the four files of the directory plus the PST, MBOX and OST.
            // The failed attachment adds no error, and 9 is every message.
            Assert.Equal((7, 0, 9L), (searched.Value.ProjectStatus.IndexedCount, searched.Value.ProjectStatus.InError, searched.Value.ProjectStatus.IndexedMailCount));
        }
    }
}
