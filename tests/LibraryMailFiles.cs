/*
 * Mail files written for the library's tests: EML and MBOX through MimeKit, MSG through MsgKit, and
 * the PST/OST stand-in (a ZIP whose entry "Folder/Sub/x.eml" is a message of folder \Folder\Sub).
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using MimeKit;

namespace Zaltenor.Mail.Tests
{
    internal static class LibraryMailFiles
    {
        public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR42mP4z8DwH4QZYAwAR8oH+Rq28akAAAAASUVORK5CYII=");

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zmtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A message from Ann to Bob (CC Cy) sent 6 May 2024 07:08:09 UTC; with html, an HTML body
        /// showing the inline image "cid:img1" (logo.png) and an attachment note.txt.</summary>
        public static MimeMessage Message(string subject, bool html = false)
        {
            var m = new MimeMessage();
            m.From.Add(new MailboxAddress("Ann", "ann@example.com"));
            m.To.Add(new MailboxAddress("Bob", "bob@example.com"));
            m.Cc.Add(new MailboxAddress("Cy", "cy@example.com"));
            m.Subject = subject;
            m.Date = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.Zero);
            var b = new BodyBuilder { TextBody = "plain " + subject };
            if (html)
            {
                b.HtmlBody = "<html><body><p>Hi</p><img src=\"cid:img1\"></body></html>";
                var img = b.LinkedResources.Add("logo.png", Png, new ContentType("image", "png"));
                img.ContentId = "img1";
                b.Attachments.Add("note.txt", Encoding.UTF8.GetBytes("attached text"));
            }
            m.Body = b.ToMessageBody();
            return m;
        }

        public static string Eml(string dir, string name, MimeMessage m)
        {
            string path = Path.Combine(dir, name);
            m.WriteTo(path);
            return path;
        }

        public static string Mbox(string dir, string name, params MimeMessage[] messages)
        {
            string path = Path.Combine(dir, name);
            var options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Unix;
            using (var fs = File.Create(path))
            {
                foreach (var m in messages)
                {
                    byte[] from = Encoding.ASCII.GetBytes("From ann@example.com Mon May  6 07:08:09 2024\n");
                    fs.Write(from, 0, from.Length);
                    m.WriteTo(options, fs);
                    fs.WriteByte((byte)'\n');
                }
            }
            return path;
        }

        /// <summary>The PST/OST stand-in; entries are pairs of a ZIP entry name and its message (null: an empty, unreadable entry).</summary>
        public static string Pst(string dir, string name, params object[] entries)
        {
            string path = Path.Combine(dir, name);
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    using (var s = zip.CreateEntry((string)entries[i]).Open())
                        (entries[i + 1] as MimeMessage)?.WriteTo(s);
                }
            }
            return path;
        }

        public static string Msg(string dir, string name, string subject)
        {
            string path = Path.Combine(dir, name);
            using (var email = new MsgKit.Email(new MsgKit.Sender("ann@example.com", "Ann"), subject, false, false, false))
            {
                email.Recipients.AddTo("bob@example.com", "Bob", MsgKit.Enums.AddressType.Smtp, MsgKit.Enums.MapiObjectType.MAPI_MAILUSER, MsgKit.Enums.RecipientRowDisplayType.MessagingUser);
                email.BodyText = "plain " + subject;
                email.SentOn = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
                email.Save(path);
            }
            return path;
        }
    }
}
