/*
 * Tests of the import wizards' dialogs and their mail file finder, run under Xvfb: the finder finds
 * mail files (and a Thunderbird mailbox) in subfolders and refuses a missing folder; the import
 * step keeps the files' ticks across Back and Next.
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

        /// <summary>
        /// A file unticked in the import step stays unticked after Back and Next.
        /// </summary>
        [Fact]
        public void ImportStepKeepsUntickedFileAfterBackAndNext()
        {
            EngineMail.Fresh();
            var dir = TempFolder();
            using (var dlg = new ImportSelectedFilesDialog())
            {
                string ticks = null;
                ShowAndDo(() => dlg.ShowDialog(null, new[] { "a.mbox", "b.mbox", "c.pst" }.Select(n => Path.Combine(dir, n)).ToList()), () =>
                {
                    var files = Find<ListView>(Find<ImportFilesControl>(dlg, "importFilesControl1"), "listViewFiles");
                    Find<Button>(dlg, "buttonNext").PerformClick();
                    files.Items[1].Checked = false;
                    Find<Button>(dlg, "buttonPrevious").PerformClick();
                    Find<Button>(dlg, "buttonNext").PerformClick();
                    ticks = string.Join(",", files.Items.Cast<ListViewItem>().Select(x => x.Checked));
                    Find<Button>(dlg, "buttonCancel2").PerformClick();
                });
                Assert.Equal("True,False,True", ticks);
            }
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The attached-drives dialog lists this machine's removable drives (through the WMI
        /// stand-in; none where it has none) and Next searches only the ticked ones.
        /// </summary>
        [Fact]
        public void AttachedDrivesDialogListsRemovableDrivesAndSearchesTickedOnes()
        {
            EngineMail.Fresh();
            var removable = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable || d.Name.StartsWith("/media/") || d.Name.StartsWith("/run/media/")).Select(d => d.Name).ToList();
            var expected = removable.Take(1).SelectMany(d => MailFilesFinder.SearchLocation(d, Project.ContainerExts, true)).Select(f => f.FullName).ToList();
            using (var dlg = new ImportFilesFromAttachedDrivesDialog())
            {
                System.Collections.Generic.List<string> listed = null, found = null;
                var result = ShowAndDo(() => dlg.ShowDialog(null), () =>
                {
                    var items = Find<ListView>(dlg, "listViewLocations").Items.Cast<ListViewItem>().ToList();
                    listed = items.Select(x => x.SubItems[1].Text).ToList();
                    items.Skip(1).ToList().ForEach(x => x.Checked = false);
                    Find<Button>(dlg, "buttonNext").PerformClick();
                    found = Find<ListView>(dlg, "listViewFiles").Items.Cast<ListViewItem>().Select(x => x.Text).ToList();
                    Find<Button>(dlg, "buttonCancel2").PerformClick();
                });
                Assert.Equal(DialogResult.Cancel, result);
                Assert.Equal(removable, listed);
                Assert.Equal(expected, found);
            }
        }
    }
}
