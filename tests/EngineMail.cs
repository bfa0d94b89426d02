/*
 * Helpers of the tests: the projects folder pointed at a temporary one (XDG_CONFIG_HOME), the
 * watcher and indexer joined as the projects tree joins them, one indexing pass, searches, and the
 * mail files the engine's and the library's tests write (MimeKit for EML/MBOX, MsgKit for MSG, a
 * ZIP of EMLs for the PST/OST stand-in).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.Search;
using MailIndexer.UI;
using MimeKit;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace MailIndexer.Tests
{
    public static class EngineMail
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "mi-engine-" + Guid.NewGuid().ToString("N"));

        static EngineMail()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Program.UseArrayCopyForLuceneUnderMono();
            // As UI/IndexingProjectsTree.cs joins them: a changed file is reindexed, a removed one leaves the index.
            ResourceWatcher.Instance.FileChanged += (s, e) => Indexer.Instance.Reindex(e.Resource, e.Project, e.LastWriteTime, e.Size);
            ResourceWatcher.Instance.FileRemoved += (s, e) => Indexer.Instance.RemoveFromIndex(e.Resource, e.Project);
        }

        /// <summary>A new empty projects file, handed to the watcher; fails rather than touch a real one.</summary>
        public static ProjectManager Fresh()
        {
            Assert.StartsWith(Root, Projects.ProjectsDirectoryPath);
            var pm = ProjectManager.Instance;
            pm.NewProjects();
            pm.Projects.ProjectResourceRemoved += (s, e) =>
            {
                if (e.Resource.IsDirectory)
                    (e.Resource as DirectoryResource).ForEachInAllFiles(f => Indexer.Instance.RemoveFromIndex(f, e.Project));
                else
                    Indexer.Instance.RemoveFromIndex(e.Resource as FileResource, e.Project);
            };
            ResourceWatcher.Instance.Projects = pm.Projects;
            return pm;
        }

        public static void Pass()
        {
            ResourceWatcher.Instance.Execute();
            Indexer.Instance.Execute();
        }

        public static string Dir(string name)
        {
            var d = Path.Combine(Root, name);
            Directory.CreateDirectory(d);
            return d;
        }

        public static MimeMessage Msg(string from, string subject, string body, string date, params (string name, byte[] data)[] atts)
        {
            var m = new MimeMessage();
            m.From.Add(MailboxAddress.Parse(from));
            m.To.Add(MailboxAddress.Parse("bob@example.com"));
            m.Subject = subject;
            m.Date = DateTimeOffset.Parse(date + " +0");
            var b = new BodyBuilder { TextBody = body };
            foreach (var a in atts)
                b.Attachments.Add(a.name, a.data);
            m.Body = b.ToMessageBody();
            return m;
        }

        public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR42mP4z8DwH4QZYAwAR8oH+Rq28akAAAAASUVORK5CYII=");

        /// <summary>A message from Ann sent 6 May 2024 07:08:09 UTC; with html, an HTML body showing the
        /// inline image "cid:img1" (logo.png) and an attachment note.txt.</summary>
        public static MimeMessage Message(string subject, bool html = false)
        {
            var m = Msg("Ann <ann@example.com>", subject, "plain " + subject, "2024-05-06 07:08:09");
            if (html)
            {
                var b = new BodyBuilder { TextBody = "plain " + subject, HtmlBody = "<html><body><p>Hi</p><img src=\"cid:img1\"></body></html>" };
                b.LinkedResources.Add("logo.png", Png, new ContentType("image", "png")).ContentId = "img1";
                b.Attachments.Add("note.txt", Encoding.UTF8.GetBytes("attached text"));
                m.Body = b.ToMessageBody();
            }
            return m;
        }

        public static (string, byte[]) Att(string name, string text) => (name, Encoding.UTF8.GetBytes(text));

        public static string Eml(string path, MimeMessage m)
        {
            m.WriteTo(path);
            return path;
        }

        public static string Mbox(string path, params MimeMessage[] ms)
        {
            using (var f = File.Create(path))
                foreach (var m in ms)
                {
                    var from = Encoding.ASCII.GetBytes("From MAILER-DAEMON Mon Jan  1 00:00:00 2024\n");
                    f.Write(from, 0, from.Length);
                    m.WriteTo(new MimeKit.FormatOptions { NewLineFormat = NewLineFormat.Unix }, f);
                    f.WriteByte((byte)'\n');
                }
            return path;
        }

        /// <summary>The PST/OST stand-in: a ZIP whose entry "Inbox/Sub/a.eml" is a message of \Inbox\Sub (a null message: an empty, unreadable entry).</summary>
        public static string Pst(string path, params (string entry, MimeMessage m)[] items)
        {
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                foreach (var (entry, m) in items)
                    using (var s = zip.CreateEntry(entry).Open())
                        m?.WriteTo(s);
            return path;
        }

        public static string MsgFile(string path, string from, string subject, string body)
        {
            using (var email = new MsgKit.Email(new MsgKit.Sender(from, "Sender"), subject))
            {
                email.Recipients.AddTo("bob@example.com", "Bob");
                email.BodyText = body;
                email.SentOn = new DateTime(2024, 2, 1, 9, 0, 0, DateTimeKind.Utc);
                email.Save(path);
            }
            return path;
        }

        public static Clause C(string field, ComparisonOperator op, string value, LogicalOperator next = LogicalOperator.NONE)
            => new Clause { Field = field, ComparisonOperator = op, Value = value, LogicalOperator = next };

        public static Group G(params ExpressionEntry[] entries)
        {
            var g = new Group();
            foreach (var e in entries)
            {
                if (e is Clause c) g.AddClause(c);
                else g.AddGroup((Group)e);
            }
            return g;
        }

        public static Group G(LogicalOperator next, params ExpressionEntry[] entries)
        {
            var g = G(entries);
            g.LogicalOperator = next;
            return g;
        }

        /// <summary>The messages a search finds, each by its sender's name before the @, sorted.</summary>
        public static List<string> Find(Project p, Group g)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
            var s = new SearcherEx { MaxMailsToReturn = 100 };
            return s.Query(new SearchSubject { DbPath = p.DatabaseLocation }, null, g, false)
                .Select(d => System.Text.RegularExpressions.Regex.Match(d.Sender ?? "", @"(\w+)@").Groups[1].Value).OrderBy(x => x).ToList();
        }

        public static FileResource FileRes(Project p, string name)
        {
            FileResource res = null;
            p.ForEachInAllFiles(f => { if (f.Name.EndsWith(name)) res = f; });
            return res;
        }
    }

    /// <summary>Runs the test named IndexingManager... last: stopping the manager stops the Indexer for good.</summary>
    public class EngineOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
            => testCases.OrderBy(t => t.TestMethod.Method.Name.StartsWith("IndexingManager") ? 1 : 0).ThenBy(t => t.TestMethod.Method.Name);
    }

    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
