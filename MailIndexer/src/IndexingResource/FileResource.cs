/*
 * Models one mail file in the resource tree. FromPath records its size, last write time and
 * extension from disk, and callers then update Status, the progress counters, the times and the
 * error list. Every Status assignment raises StatusChanged, which the parent DirectoryResource
 * forwards upward. StatusStr combines status, progress and duration into the localized line shown
 * for the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.CodeDom;

using MailIndexer.ProjectManagement;

namespace MailIndexer.IndexingResource
{
    [DataContract(IsReference = true)]
    [Serializable]
    public class FileResource : Resource
    {
        #region serialized properties
        
        [DataMember]
        public string Extension { get; set; }

		[DataMember]
		public bool SingleMailFile { get; set; }

		[DataMember]
		public List<MailFolder> MailFolders { get; set; }

        [DataMember]
        public DateTime? IndexingEndTime { get; set; }
        
        [DataMember]
        public DateTime? IndexingStartTime { get; set; }
        
        /// <summary>
        /// Returns zero when there is no start time. With a start but no end it measures up to now,
        /// so the value keeps growing while indexing runs.
        /// </summary>
        public TimeSpan IndexingDuration
        {
            get
            {
                if (IndexingStartTime == null) return new TimeSpan(0);
                if (IndexingEndTime == null) return (DateTime.Now - IndexingStartTime.Value);
                return (IndexingEndTime.Value - IndexingStartTime.Value);
            }
        }

        public string IndexingDurationStr
        {
            get
            {
                return IndexingDuration.ToString(@"hh\:mm\:ss");
            }
        }

        public event EventHandler StatusChanged;

        [DataMember]
        public long TotalItems { get; set; }
        IndexingStatus _status;

	    public override string StatusStr
	    {
	        get
	        {
                if (Status == IndexingStatus.Indexed && this.HasErrors)
                { 
                    // The inner Format fills only the suffix's {0}, with the error count, and
                    // leaves the emails text's placeholder for the outer Format, which gets
                    // TotalItems. With 120 items and 3 errors, both 120 and the link text 3
                    // appear.
                    return string.Format(
                        Localizer.Emails___0_ + string.Format("; " + Localizer.Errors + ": <a href=\"errors\">{0}</href>", this.Errors?.Count),
                        this.TotalItems);
                }
                if (Status == IndexingStatus.Indexed)
	            {
                    return string.Format(Localizer.Emails___0_, this.TotalItems);
	            }
	            if (Status == IndexingStatus.NotIndexed)
                    return Localizer.Not_indexed;
                if (Status == IndexingStatus.IndexingInProgress)
	            {
                    // && binds tighter than ||, so this means .mbox, or a path containing
                    // thunderbird with no extension. These files show only the current message
                    // number and the duration.
                    if (Extension.ToLower() == ".mbox" || this.Path.ToLower().Contains("thunderbird") && string.IsNullOrEmpty(this.Extension))
                    {
                        return string.Format(Localizer.Indexing_message__0___Duration___1_, this.IndexingItemNumber, this.IndexingDurationStr);
                    }
                    else
                    {
                        // All other files show the current item, the total, the rounded percent
                        // and the duration.
                        return string.Format(Localizer.Indexing__0__of__1____2______Duration___3_,
                            this.IndexingItemNumber, this.TotalItems, this.IndexingProgressString, this.IndexingDurationStr);
                    }
	            }
                if( Status == IndexingStatus.IndexingError)
	            {
                    return string.Format(Localizer.Error_indexing_resource__Error_message__0_, this.ErrorMessage);
	            }
                if (Status == IndexingStatus.Queued)
                    return string.Format(Localizer.Queued);
                // Reached only for a status value that none of the checks above handle.
                throw new Exception(Localizer.Indexing_status_unknown_);
	        }
	    }
        #endregion

        [DataMember]
        public List<IndexingError> Errors { get; set; }

        public bool HasErrors { get { return Errors != null && Errors.Count > 0; } }

        /// <summary>
        /// Errors is created on first use, so it stays null for a file that never failed; HasErrors
        /// covers both null and empty.
        /// </summary>
        public void AddError(IndexingError error)
        {
            if (Errors == null) 
                Errors = new List<IndexingError>();
            Errors.Add(error);
        }

        public void AddErrors(List<IndexingError> errors)
        {
            if (Errors == null)
                Errors = new List<IndexingError>();
            Errors.AddRange(errors);
        }

        #region helper properties

        public long IndexingItemNumber { get; set; }

        /// <summary>
        /// Percent of items processed: item 1 of 3 gives 33.33. Returns 0 when TotalItems is 0, so
        /// there is no division by zero.
        /// </summary>
        public float IndexingProgress
        {
            get
            {
                if (TotalItems != 0)
                    return (((float)IndexingItemNumber) * 100) / (float)this.TotalItems;
                else return 0;
            }
        }

        public string IndexingProgressString
        {
            get
            {
                // Rounded to a whole number, so 33.33 becomes "33".
                return Math.Round(IndexingProgress, 0).ToString();
            }
        }

        [DataMember]
        public IndexingStatus Status
        {
            get { return _status; }
            // Raises StatusChanged on every assignment, even when the value is unchanged, so the
            // watcher's reset to NotIndexed also notifies the file's ancestors.
            set
            {
                _status = value;
                if (StatusChanged != null)
                    StatusChanged(this, new EventArgs());
            }
        }

        [DataMember]
        public string ErrorMessage { get; set; }

        #endregion

        /// <summary>
        /// File length in bytes taken by FromPath. The watcher compares it and LMDate with the disk
        /// to detect a change.
        /// </summary>
        [DataMember]
        public long LRSize { get; set; }

        [DataMember]
        public DateTime LMDate { get; set; }

        public static FileResource FromPath(string path, Project project)
        {
            // A file's full name under a folder that got the extended-length prefix already has it.
            if (path.Length >= 260 && !path.StartsWith(@"\\?\"))
                path = @"\\?\" + path;

            var file = new FileInfo(path);
            // The file must exist; otherwise an ArgumentException naming the path is thrown.
            if (!file.Exists) throw new ArgumentException(Localizer.File_doesn_t_exist_ + ": " + path);
            var fileResource = new FileResource()
                {IsDirectory = false,
                    LMDate = file.LastWriteTime,
                    LRSize = file.Length,
                    Path = path,
                    Name = System.IO.Path.GetFileName(path),
                    Extension = System.IO.Path.GetExtension(path).ToLower(), 
                    Project = project};
            // True only for .msg and .eml; every other extension leaves it false.
            fileResource.SingleMailFile = fileResource.Extension == ".msg" || fileResource.Extension == ".eml";
            return fileResource;
        }
	}
}
