/*
 * Filters the files directly inside a folder by extension, for the resource scans.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MailIndexer.IndexingResource
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// FileInfo.Extension includes the leading dot and is lower-cased here, so entries must be
        /// lower-case with a dot, such as ".eml". Subfolders are not searched, and the result is
        /// lazy.
        /// </summary>
        public static IEnumerable<FileInfo> GetFilesByExtensions(this DirectoryInfo dir, params string[] extensions)
        {
            if (extensions == null)
                throw new ArgumentNullException("extensions");
            return dir.EnumerateFiles().Where(f => extensions.Contains(f.Extension.ToLower()));
        }

        /// <summary>
        /// Keeps the direct files whose Extension is empty or only whitespace.
        /// </summary>
        public static IEnumerable<FileInfo> GetNoExtFiles(this DirectoryInfo dir)
        {
            return dir.EnumerateFiles().Where(f => string.IsNullOrWhiteSpace(f.Extension.Trim()));
        }
    }
}
