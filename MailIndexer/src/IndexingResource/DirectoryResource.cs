/*
 * Models a scanned folder as a node in a tree. FromPath walks the disk recursively and builds a
 * child DirectoryResource for every subfolder and a FileResource for every file whose extension is
 * in Project.AllowedExts, counting files as it goes. Each node re-raises its children's
 * StatusChanged as its own, so a status change on any file reaches every ancestor folder. Children
 * live in a HashSet keyed by Path and guarded by one lock for all instances. AllFiles flattens the
 * subtree into its files. After deserialization the event wiring is gone, and BindChangedEvent
 * restores it for the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Linq;

using MailIndexer.ProjectManagement;

namespace MailIndexer.IndexingResource
{
    
    [DataContract(IsReference = true)]
	[Serializable]
	public class DirectoryResource: Resource, IMailFilesContainer
	{

        /// <summary>
        /// Static, so one Monitor lock covers child-set access for every directory in every
        /// project. Because Monitor is re-entrant, a callback running inside ForEachInSubItems on
        /// the same thread can still call AddSubItem or SubitemExists.
        /// </summary>
        private static readonly object lobj = new object();

        /// <summary>
        /// Raised with this directory as sender whenever a Status is set on any descendant file;
        /// the original EventArgs are passed on unchanged.
        /// </summary>
        public event EventHandler StatusChanged;
        
        /// <summary>
        /// DataContractSerializer does not run constructors, so a deserialized instance gets
        /// DirectoryStatus only from the stored data member.
        /// </summary>
        public DirectoryResource()
        {
            _directoryStatus = new DirectoryStatus();
        }

        
        public static DirectoryResource FromPath(string path, Project project)
        {
            // Paths of 260 characters or more get the extended-length prefix so that the Windows
            // file APIs accept them; a child's full name under a prefixed folder already has it.
            if (path.Length >= 260 && !path.StartsWith(@"\\?\"))
                path = @"\\?\" + path;

            var dirRes = new DirectoryResource();

            dirRes.Path = path;
            dirRes.Project = project;
            // The root gets the last path segment as its name; children get a name relative to
            // this directory in the loops below.
            dirRes.Name = System.IO.Path.GetFileName(path);
            dirRes.IsDirectory = true;

            var dir = new DirectoryInfo(dirRes.Path);
            
            var subDirs = dir.GetDirectories();
            var files = dir.GetFilesByExtensions(Project.AllowedExts.ToArray()).ToArray();

            // SubItems is created only when the folder holds something, so an empty folder keeps
            // it null and HasSubItems false.
            if (subDirs != null && subDirs.Count() > 0 || files != null && files.Count() > 0)
            {
                if (dirRes.SubItems == null) dirRes.SubItems = new HashSet<Resource>();
            }

            foreach (var sd in subDirs)
            {
                // The recursion builds the whole subtree first, so the child's TotalCount is
                // already final when it is added below.
                var subDirres = DirectoryResource.FromPath(sd.FullName, project);
                subDirres.Parent = dirRes;
                // Name becomes the path relative to this directory: with path C:\Mail and child
                // C:\Mail\Inbox it is Inbox, whether or not either path carries the prefix.
                subDirres.Name = sd.Name;
                // AddSubItem subscribes to the child's StatusChanged, once.
                dirRes.AddSubItem(subDirres);
                // TotalCount counts files across the subtree. A folder with 2 files of its own and
                // one subfolder holding 3 ends with 2 + 3 = 5.
                dirRes.DirectoryStatus.TotalCount += subDirres.DirectoryStatus.TotalCount;
            }

            foreach (var file in files)
            {
                var fileRes = FileResource.FromPath(file.FullName, project);
                fileRes.Parent = dirRes;
                fileRes.Name = file.Name;
                dirRes.AddSubItem(fileRes);
                dirRes.DirectoryStatus.TotalCount++;
            }

            return dirRes;
        }

        /// <summary>
        /// Both handlers re-raise with this directory as sender, so the notification climbs one
        /// level per directory up to the top-level resource.
        /// </summary>
        void SubFileRes_StatusChanged(object sender, EventArgs e)
        {
            if (this.StatusChanged != null)
                this.StatusChanged(this, e);
        }

        void SubDirRes_StatusChanged(object sender, EventArgs e)
        {
            if (this.StatusChanged != null)
            {
                this.StatusChanged(this, e);
            }
        }

        /// <summary>
        /// Holds files and subdirectories together. Membership uses Resource.Equals, so two entries
        /// with the same Path count as one.
        /// </summary>
        [DataMember]
        HashSet<Resource> SubItems { get; set; }
                
        /// <summary>
        /// The watcher uses this to test a freshly built resource against the stored tree; a match
        /// on Path alone is enough.
        /// </summary>
        public bool SubitemExists(Resource res)
        {
            lock (lobj)
            {
                return (SubItems != null && SubItems.Contains(res));
            }
        }

        /// <summary>
        /// Subscribes to the child's StatusChanged so its changes reach this directory. The cast
        /// picks the event type by IsDirectory, so the flag must match the actual subclass.
        /// </summary>
        public void AddSubItem(Resource res)
        {
            lock (lobj)
            {
                if (SubItems == null) SubItems = new HashSet<Resource>();
                SubItems.Add(res);

                if (res.IsDirectory)
                    (res as DirectoryResource).StatusChanged += SubDirRes_StatusChanged;
                else
                    (res as FileResource).StatusChanged += SubFileRes_StatusChanged;
            }
        }

        /// <summary>
        /// Unsubscribes as well as removing, so a removed child stops pushing status changes up.
        /// Its counts leave this folder, every folder above it and the project (through
        /// Project.SubtractFromStats, as for a top-level resource). Nothing happens when the set is
        /// null or empty.
        /// </summary>
        public void RemoveSubitem(Resource res)
        {
            lock (lobj)
            {
                if (this.HasSubItems)
                {
                    SubItems.Remove(res);

                    if (res.IsDirectory)
                        (res as DirectoryResource).StatusChanged -= SubDirRes_StatusChanged;
                    else
                        (res as FileResource).StatusChanged -= SubFileRes_StatusChanged;

                    for (Resource r = this; r is DirectoryResource; r = r.Parent)
                        Project.SubtractFromStats((r as DirectoryResource).DirectoryStatus, res);
                    Project.SubtractFromStats(Project.ProjectStatus, res);
                }
            }
        }

        public bool HasSubItems { get { return SubItems != null && SubItems.Count > 0; } }

        /// <summary>
        /// The callback runs while the lock is held and must not change the set; that is why the
        /// watcher collects removals and applies them afterwards. SubItems must be non-null, which
        /// callers ensure by checking HasSubItems.
        /// </summary>
        public void ForEachInSubItems(Action<Resource> callAction)
        {
            lock (lobj)
            {
                foreach (var resource in this.SubItems)
                    callAction(resource);
            }
        }

        public void ForEachInAllFiles(Action<FileResource> callAction)
        {
            lock (lobj)
            {
                // AllFiles is null when this directory has no subitems, so the callback never runs
                // then.
                if (AllFiles == null) return;

                foreach (var resource in this.AllFiles)
                    callAction(resource);
            }
        }

        /// <summary>
        /// Sums TotalItems over every file in the subtree; gives 0 when there are none.
        /// </summary>
        public long TotalEmailMessagesCount
        {
            get
            {
                long totalEmailMessagesCount = 0;
                this.ForEachInAllFiles(fr => totalEmailMessagesCount += fr.TotalItems);

                return totalEmailMessagesCount;
            }
        }

        /// <summary>
        /// Event subscriptions are not data members, so they are absent after deserialization. This
        /// re-adds them for the whole subtree, each child once even when called again.
        /// </summary>
        public void BindChangedEvent()
        {
            lock (lobj)
            {
                if (SubItems == null) return;
                foreach (var resource in this.SubItems)
                {
                    if (resource.IsDirectory)
                    {
                        (resource as DirectoryResource).StatusChanged -= SubDirRes_StatusChanged;
                        (resource as DirectoryResource).StatusChanged += SubDirRes_StatusChanged;
                        (resource as DirectoryResource).BindChangedEvent();
                    }
                    else
                    {
                        (resource as FileResource).StatusChanged -= SubFileRes_StatusChanged;
                        (resource as FileResource).StatusChanged += SubFileRes_StatusChanged;
                    }
                }
            }
        }

        DirectoryStatus _directoryStatus;

        [DataMember]
        public DirectoryStatus DirectoryStatus
        {
            get { return _directoryStatus; }
            set { _directoryStatus = value; }
        }

	    /// <summary>
	    /// Builds a new list on every read by walking the subtree; returns null when SubItems is
	    /// null.
	    /// </summary>
	    public List<FileResource> AllFiles
	    {
            get
            {
                lock (lobj)
                {
                    return this.GetFilesRecursively(this.SubItems);
                }
            }
	    }

        /// <summary>
        /// Files at this level come first, then each subdirectory's files in the set's enumeration
        /// order. A subdirectory without subitems adds nothing.
        /// </summary>
        private List<FileResource> GetFilesRecursively(IEnumerable<Resource> resources)
        {
            List<FileResource> fileResources = null;

            if (resources != null)
            {
                fileResources = resources.Where(x => x.IsDirectory == false).Cast<FileResource>().ToList();
                List<DirectoryResource> dirs = resources.Where(x => x.IsDirectory).Cast<DirectoryResource>().ToList();
                foreach (DirectoryResource d in dirs)
                    if (d.HasSubItems)
                        fileResources.AddRange(this.GetFilesRecursively(d.SubItems));
            }


            return fileResources;
        }
    }
}
