/*
 * Tests of the import wizards' dialogs and their mail file finder, run under Xvfb: the finder finds
 * mail files (and a Thunderbird mailbox) in subfolders and refuses a missing folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailIndexer.ProjectManagement;
using MailIndexer.UI;
using Xunit;

// Mono's Windows Forms and libgdiplus crash when two test classes build windows on two threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MailIndexer.Tests
{
    public class UiDialogTests
    {
        /// <summary>
        /// Shows a modal dialog and runs act inside its message loop once it is up.
        /// </summary>
        static DialogResult ShowAndDo(Func<DialogResult> show, Action act)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => { timer.Stop(); act(); };
            timer.Start();
            try
            {
                return show();
            }
            finally
            {
                timer.Dispose();
            }
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        static string TempFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "uitest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void MailFilesFinderFindsMailFilesInSubfolders()
        {
            var root = TempFolder();
            var profile = Directory.CreateDirectory(Path.Combine(root, "Thunderbird", "Profiles", "x.default", "Mail")).FullName;
            var sub = Directory.CreateDirectory(Path.Combine(root, "a", "b")).FullName;
            foreach (var f in new[] { Path.Combine(root, "top.PST"), Path.Combine(sub, "deep.mbox"), Path.Combine(sub, "note.txt"),
                Path.Combine(sub, "one.eml"), Path.Combine(profile, "Inbox"), Path.Combine(profile, "Inbox.msf"), Path.Combine(profile, "README") })
                File.WriteAllText(f, "x");

            var found = MailFilesFinder.SearchLocation(root, Project.ContainerExts, true).Select(x => x.FullName).OrderBy(x => x).ToList();
            var expected = new[] { Path.Combine(root, "top.PST"), Path.Combine(sub, "deep.mbox"), Path.Combine(profile, "Inbox") }.OrderBy(x => x).ToList();
            Assert.Equal(expected, found);

            Assert.Equal(new[] { Path.Combine(root, "top.PST") },
                MailFilesFinder.SearchLocation(root, Project.ContainerExts, false).Select(x => x.FullName));
            Directory.Delete(root, true);
        }

        [Fact]
        public void MailFilesFinderRefusesMissingFolder()
        {
            var ex = Assert.Throws<ArgumentException>(() => MailFilesFinder.SearchLocation(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), Project.ContainerExts, true).ToList());
            Assert.StartsWith(Localizer.Specified_folder_location_does_not_exist_, ex.Message);
        }
    }
}
