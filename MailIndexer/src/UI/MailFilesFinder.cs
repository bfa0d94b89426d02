/*
 * Finds mail files under a folder for the import wizards: files whose extension is one of the
 * given ones, and the extension-less mailboxes of a Thunderbird profile (a file without extension
 * beside its ".msf" summary file, on a path containing "thunderbird", which is how
 * Project.AddResource accepts them). Subfolders that can't be read are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MailIndexer.UI
{
    public static class MailFilesFinder
    {
        /// <summary>
        /// Throws ArgumentException with Localizer.Specified_folder_location_does_not_exist_ when
        /// the folder is missing; exts are compared lower-cased and with their dot (".pst").
        /// </summary>
        public static IEnumerable<FileInfo> SearchLocation(string path, IEnumerable<string> exts, bool recursive)
        {
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                throw new ArgumentException(Localizer.Specified_folder_location_does_not_exist_, "path");

            var extList = exts.Select(x => x.ToLower()).ToList();
            var result = new List<FileInfo>();
            var folders = new Stack<DirectoryInfo>();
            folders.Push(new DirectoryInfo(path));
            while (folders.Count > 0)
            {
                var dir = folders.Pop();
                try
                {
                    foreach (var file in dir.GetFiles())
                    {
                        var ext = file.Extension.ToLower();
                        if (extList.Contains(ext) || IsThunderbirdMailbox(file))
                            result.Add(file);
                    }
                    if (recursive)
                    {
                        foreach (var sub in dir.GetDirectories())
                            folders.Push(sub);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }
            return result;
        }

        static bool IsThunderbirdMailbox(FileInfo file)
        {
            return file.Extension.Length == 0
                && file.FullName.ToLower().Contains("thunderbird")
                && File.Exists(file.FullName + ".msf");
        }
    }
}
