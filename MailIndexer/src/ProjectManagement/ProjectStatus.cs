/*
 * Counters for the files of a project or folder: total, indexed, in error, indexed mail items and
 * an in-progress flag, with not-indexed derived from the rest.
 */
using System;

namespace MailIndexer.ProjectManagement
{
    public class ProjectStatus
    {
        public long IndexedMailCount { get; set; }
        public int TotalCount { get; set; }
        public int IndexedCount { get; set; }
        public bool IndexingInProgress { get; set; }
        public int NotIndexedCount
        {
            get
            {
                // Example: 10 total, 6 indexed and 1 in error gives 3 not indexed.
                return TotalCount - IndexedCount - InError;
            }
        }
        public int InError { get; set; }

        public override string ToString()
        {
            return String.Format(Localizer.Total_files___0___Indexed___1___In_Progress___2___Not_Indexed___3___In_Error___4_, TotalCount, IndexedCount,
                IndexingInProgress, NotIndexedCount, InError);
        }
    }

    public class DirectoryStatus : ProjectStatus
    {

    }
}
