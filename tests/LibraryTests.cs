/*
 * Tests of the mail library (Zaltenor.Mail) through its own classes: one per job (reading a
 * whole file with its folder tree, collecting headers, loading/saving/walking messages, a message's
 * parts, text forms of addresses and container paths, the controls), then the rules they rest on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zaltenor.Mail.Controls;
using Zaltenor.Mail.Details;
using Zaltenor.Toys;
using static MailIndexer.Tests.EngineMail;

namespace Zaltenor.Mail.Tests
{
    [Collection("Library")]
    public class LibraryJobTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new directory, since xUnit makes one instance per test, and Dispose
        /// deletes it.
        /// </summary>
        private readonly string dir = Dir(Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// One message at the root, one in Inbox, one in Inbox\Work and one in Sent: four messages
        /// over three folders.
        /// </summary>
        private string TreePst(string name = "box.pst")
        {
            return Pst(Path.Combine(dir, name), ("a.eml", Message("root")), ("Inbox/b.eml", Message("inbox")),
                ("Inbox/Work/c.eml", Message("work")), ("Sent/d.eml", Message("sent")));
        }

        [Fact]
        public void ReadsEveryMessageOfAContainerWithItsFolderTree()
        {
            var manager = new MailManagerEx();
            long total = -1;
            bool finished = false;
            var read = new List<MailReadEventArgs>();
            var subjects = new List<string>();
            // OnMailFileReadBegin gives the total before any message is read, and OnMailRead then
            // gives each message with its index.
            manager.OnMailFileReadBegin += (s, n) => total = n;
            manager.OnMailRead += (s, e) => { read.Add(e); subjects.Add(e.MailItem.Header.Subject); };
            manager.OnMailFileReadFinished += (s, e) => finished = true;
            string err = null;
            var folders = new List<Folder>();

            Assert.True(manager.MailItemsFromFileNew(TreePst(), ref err, ref folders, false));

            Assert.Equal(4, total);
            Assert.True(finished);
            Assert.Equal(new[] { "root", "inbox", "work", "sent" }, subjects);
            // Messages come in the order they were written, indexed from 0.
            Assert.Equal(new long[] { 0, 1, 2, 3 }, read.Select(e => e.CurrentMailIndex));
            // The root message has no folder. A nested folder's Path joins the names with
            // backslashes, starting with a leading one.
            Assert.Null(read[0].MailFolder);
            Assert.Equal(@"\Inbox\Work", read[2].MailFolder.Path);
            // Counts bubble up: Inbox holds its own message and Work's.
            Assert.Equal(new[] { "Inbox", "Sent" }, folders.Select(f => f.Name));
            Assert.Equal(2, folders[0].ItemCount);
            Assert.Equal(1, folders[0].SubFolders.Single().ItemCount);
            Assert.Equal(1, folders[1].ItemCount);
        }

        [Fact]
        public void ReadsSingleFilesAndAMailboxWithoutExtension()
        {
            var manager = new MailManagerEx();
            var subjects = new List<string>();
            manager.OnMailRead += (s, e) => subjects.Add(e.MailItem.Header.Subject);
            string err = null;
            var folders = new List<Folder>();
            string thunderbird = Mbox(Path.Combine(dir, "Inbox"), Message("t1"), Message("t2"));
            // The extensionless mailbox named Inbox is read, with true passed as the last
            // argument. The same folders list and err are reused across all calls.
            Assert.True(manager.MailItemsFromFileNew(thunderbird, ref err, ref folders, true));
            Assert.True(manager.MailItemsFromFileNew(Eml(Path.Combine(dir, "a.eml"), Message("eml")), ref err, ref folders, false));
            Assert.True(manager.MailItemsFromFileNew(MsgFile(Path.Combine(dir, "a.msg"), "ann@example.com", "msg", "b"), ref err, ref folders, false));
            Assert.Equal(new[] { "t1", "t2", "eml", "msg" }, subjects);

            List<MailItem> items;
            // GetMailItemsFromFile returns every message through its out list, in file order.
            Assert.True(new MailManager().GetMailItemsFromFile(Mbox(Path.Combine(dir, "b.mbox"), Message("m1"), Message("m2")), out items));
            Assert.Equal(new[] { "m1", "m2" }, items.Select(i => i.Header.Subject));
        }

        [Fact]
        public void CollectsHeadersOfFilesAndLinksWithProgressAndFailures()
        {
            var manager = new MailManager();
            var steps = new List<string>();
            var failed = new List<string>();
            manager.ProgressStep += (s, e) => steps.Add(e.Status.Step + "/" + e.Status.Total);
            manager.ProgressException += (s, e) => failed.Add(Path.GetFileName(e.Path));
            string mbox = Mbox(Path.Combine(dir, "a.mbox"), Message("m1"), Message("m2"));
            string damaged = Path.Combine(dir, "bad.pst");
            File.WriteAllText(damaged, "not a mail store");
            var headers = new List<MailHeader>();

            // There are four inputs: a two-message MBOX, a damaged store, an EML and a missing
            // file.
            long n = manager.CollectHeaders(new[] { mbox, damaged, Eml(Path.Combine(dir, "a.eml"), Message("e")), Path.Combine(dir, "gone.eml") }, headers);

            // Three headers result. The damaged store is reported through ProgressException and
            // skipped, and the missing file is skipped without any event.
            Assert.Equal(3, n);
            Assert.Equal(new[] { "m1", "m2", "e" }, headers.Select(h => h.Subject));
            // The steps run 0 to 2 of 2 over the MBOX, then the EML raises both step and total to
            // 3/3.
            Assert.Equal(new[] { "0/2", "1/2", "2/2", "3/3" }, steps);
            Assert.Equal(new[] { "bad.pst" }, failed);

            var again = new List<MailHeader>();
            // A header also serves as a MailLink, and collecting it alone gives back the same
            // message by EntryId.
            Assert.Equal(1, manager.CollectHeaders(new MailLink[] { headers[1] }, again));
            Assert.Equal(headers[1].EntryId, again.Single().EntryId);
        }

        [Fact]
        public void LoadsSavesAndWalksMessages()
        {
            var manager = new MailManager();
            string mbox = Mbox(Path.Combine(dir, "a.mbox"), Message("m1"), Message("m2"));
            string eml = Eml(Path.Combine(dir, "a.eml"), Message("e"));
            var headers = new List<MailHeader>();
            manager.CollectHeaders(new[] { mbox, eml }, headers);

            // Loaded through its link, the second MBOX message gives its text body and can be
            // copied out as an EML file.
            using (var item = manager.LoadMail(headers[1]))
            {
                Assert.Equal("plain m2", item.BodyAsPlainText.Trim());
                item.CopyTo(Path.Combine(dir, "m2.eml"));
            }
            Assert.Equal("m2", MimeKit.MimeMessage.Load(Path.Combine(dir, "m2.eml")).Subject);
            // The container can also be opened directly and read by EntryId, with the result
            // wrapped in a DirectMailItem.
            var box = new MVCOM.ContainerClass();
            box.Open(mbox);
            using (var direct = new DirectMailItem(box.ReadItem(headers[1].EntryId)))
                direct.CopyTo(Path.Combine(dir, "direct.eml"));
            Assert.Equal("m2", MimeKit.MimeMessage.Load(Path.Combine(dir, "direct.eml")).Subject);
            using (var item = manager.LoadMail(eml, "", MailFileFormat.EML))
                Assert.Equal("e", item.Header.Subject);

            // SaveMail writes a container message out as EML, while an EML source is copied byte
            // for byte.
            manager.SaveMail(headers[0], Path.Combine(dir, "saved.eml"));
            manager.SaveMail(headers[2], Path.Combine(dir, "copied.eml"));
            Assert.Equal("m1", MimeKit.MimeMessage.Load(Path.Combine(dir, "saved.eml")).Subject);
            Assert.Equal(File.ReadAllBytes(eml), File.ReadAllBytes(Path.Combine(dir, "copied.eml")));

            var walked = new List<string>();
            // The enumerator knows its count up front and yields messages in header order across
            // both sources.
            using (var e = manager.EnumerateMails(headers.ToArray()))
            {
                Assert.Equal(3, e.Count);
                foreach (MailItem item in e)
                    walked.Add(item.Header.Subject);
            }
            Assert.Equal(new[] { "m1", "m2", "e" }, walked);
        }

        [Fact]
        public void GivesTheMessagesParts()
        {
            string eml = Eml(Path.Combine(dir, "h.eml"), Message("html", true));
            var manager = new MailManager();
            using (var item = manager.LoadMail(eml, "", MailFileFormat.EML))
            using (var direct = new DirectMailItem(new MVCOM.Broker2Class().ReadItem(eml)))
            {
                Assert.Equal(BodyType.HTML, item.BodyType);
                Assert.Contains("cid:img1", item.Body);
                Assert.Contains("plain html", item.BodyAsPlainText);
                Assert.Contains("Subject: html", item.TransportHeader);
                Assert.Equal(2, item.AttachmentCount);
                // Attachment order is not assumed: the image is found by its CID img1, and the
                // note is at the other index.
                int img = item.GetAttachmentCID(0) == "img1" ? 0 : 1;
                Assert.Equal("logo.png", item.GetAttachmentName(img));
                Assert.Equal("note.txt", item.GetAttachmentFileName(1 - img));
                Assert.Equal(AttachmentType.Data, item.GetAttachmentType(img));
                Assert.Equal(Png.Length, item.GetAttachmentSize(img));
                item.SaveAttachment(img, Path.Combine(dir, "logo.png"));
                Assert.Equal(Png, File.ReadAllBytes(Path.Combine(dir, "logo.png")));
                item.SaveBody(Path.Combine(dir, "body.html"));
                Assert.Contains("<img", File.ReadAllText(Path.Combine(dir, "body.html")));
                item.Save(Path.Combine(dir, "saved.msg"));
                Assert.True(new FileInfo(Path.Combine(dir, "saved.msg")).Length > 0);
                item.SaveToEML(Path.Combine(dir, "copy.eml"));
                // CopyTo creates the missing sub directory, and both copies are byte-identical to
                // the source.
                item.CopyTo(Path.Combine(dir, "sub", "copy2.eml"));
                Assert.Equal(File.ReadAllBytes(eml), File.ReadAllBytes(Path.Combine(dir, "sub", "copy2.eml")));
                Assert.Equal(File.ReadAllBytes(eml), File.ReadAllBytes(Path.Combine(dir, "copy.eml")));
                // SaveToEML refuses a target that already exists, as copy.eml now does.
                Assert.Throws<ErrorException>(() => item.SaveToEML(Path.Combine(dir, "copy.eml")));

                // A DirectMailItem read from the same file through Broker2Class gives the same
                // body, packed header and attachment names.
                Assert.Equal(item.Body, direct.Body);
                Assert.Equal(item.Header.PackHeaderToString(), direct.Header.PackHeaderToString());
                Assert.Equal(item.GetAttachmentFileName(img), direct.GetAttachmentFileName(img));
            }
        }

        [Fact]
        public void AddressesAndContainerPathsGoToTextAndBack()
        {
            var list = new MailAddresses { new MailAddress("Ann", "ann@example.com", MailAddressType.SMTP), new MailAddress("Ex", "", MailAddressType.Exchange) };
            // An address with no email shows only its name.
            Assert.Equal("Ann <ann@example.com>; Ex", list.ToString());
            // Packing and unpacking keeps each address together with its type.
            var back = MailAddresses.UnpackFromString(list.PackToString());
            Assert.Equal(list.ToString(), back.ToString());
            Assert.Equal(MailAddressType.Exchange, back[1].Type);
            Assert.Equal("Ann+", new MailAddresses { list[0], new MailAddress() }.PackNamesToString());

            // A container path goes to text and back with its file, folder and recursive flag. The
            // text form puts the file path before ::, so Parse with no file path gives null.
            var path = MailContainerPath.Parse(new MailContainerPath("a.pst", @"\Inbox\Sub", true).ToString());
            Assert.Equal(new object[] { "a.pst", @"\Inbox\Sub", true }, new object[] { path.FilePath, path.Folder, path.Recursively });
            // CombinePath joins parts that both carry a backslash at the joint.
            Assert.Equal("Sub", MailContainerPath.GetLastFolder(MailContainerPath.CombinePath(@"\Inbox\", @"\Sub")));
            Assert.Null(MailContainerPath.Parse("::x"));
            Assert.Equal(@"\Inbox", MailContainerPath.Parse(@"a.pst::\Inbox").Folder);
        }

        [Fact]
        public void ControlsShowAHeaderALinkAndADamagedFile()
        {
            // The ampersand tests the subject label: a WinForms label treats & as a mnemonic
            // prefix, so the control doubles it to show it literally.
            string eml = Eml(Path.Combine(dir, "c.eml"), Message("shown & told"));
            MailHeader header = new MailManager().LoadMailHeader(eml);
            Control subjectCaption;
            using (var control = new HeaderInfoControl("yyyy-MM-dd HH:mm"))
            {
                subjectCaption = control.Controls["labelSubject"];
                control.Header = header;
                Assert.Equal("shown && told", control.Controls["labelSubjectInfo"].Text);
                Assert.Equal("Ann <ann@example.com>", control.Controls["labelFromInfo"].Text);
                // The message's time is shown converted to local time, in the format given to the
                // constructor.
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                    control.Controls["labelSubmitTimeInfo"].Text);
                string caption = Localizer.Control_HeaderInfo_Subject;
                // The caption is changed and then restored right after Update, so the label keeps
                // "Topic:" until the next Update. That lets the disposed control's label be
                // checked later.
                Localizer.Control_HeaderInfo_Subject = "Topic:";
                LocalizerContext.Update();
                Localizer.Control_HeaderInfo_Subject = caption;
                Assert.Equal("Topic:", control.Controls["labelSubject"].Text);
                // A null header empties the info labels.
                control.Header = null;
                Assert.Equal("", control.Controls["labelSubjectInfo"].Text);
            }
            // A disposed control no longer follows the captions.
            LocalizerContext.Update();
            Assert.Equal("Topic:", subjectCaption.Text);
            using (var control = new LinkInfoControl())
            {
                control.Link = header;
                Assert.Equal(eml, control.Controls["labelPathInfo"].Text);
                Assert.Equal("EML", control.Controls["labelFormatInfo"].Text);
                // The size shows with thousands separators and no decimals, followed by " bytes".
                Assert.Equal(new FileInfo(eml).Length.ToString("N00") + " bytes", control.Controls["labelFileSizeInfo"].Text);
            }
            using (var form = new ProblemFileForm("bad.pst"))
            {
                // The problem form has the caption Error, an image on its first label, and the
                // file name in quotes in its message.
                Assert.Equal("Error", form.Text);
                Assert.NotNull(((Label)form.Controls["label1"]).Image);
                Assert.Contains("\"bad.pst\"", form.Controls["laUnableToReadFile"].Text);
            }
        }
    }
}
