/*
 * Holds one search project: its top-level file and folder resources, display settings and a
 * running ProjectStatus tally. AddResource rejects a path already held by this or any project
 * known to ProjectManager, checks the file extension, stamps the resource with this project, hooks
 * its StatusChanged event and adds its file count to the tally. RemoveResource unhooks the event,
 * subtracts the resource's counts and raises OnResourceRemoved. Resource status changes are
 * re-raised through this project's StatusChanged. Enumeration and changes share one static lock
 * across all projects, and file lists flatten folders recursively.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using log4net;
using MailIndexer.IndexingResource;

namespace MailIndexer.ProjectManagement
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class Project : IMailFilesContainer
    {
        /// <summary>
        /// Extensions AddResource accepts for a file resource, compared after lowercasing.
        /// </summary>
        public static readonly List<String> AllowedExts = new List<string> {".pst", ".ost", ".mbox", ".eml", ".msg", ".mht"};
        /// <summary>
        /// Subset of AllowedExts that leaves out .eml and .msg.
        /// </summary>
        public static readonly List<string> ContainerExts = new List<string> { ".pst", ".ost", ".mbox", ".mht" };
        private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(Project));
        public event EventHandler StatusChanged;
        public event ResourceRemovedEventHandler OnResourceRemoved;

        /// <summary>
        /// Sums TotalItems over every file in the project, including files inside folder resources;
        /// a project with no resources gives 0.
        /// </summary>
        public long TotalEmailMessagesCount
        {
            get
            {
                long count = 0;
                ForEachInAllFiles(r =>
                    {
                        count += r.TotalItems;
                    });
                return count;
            }
        }

        /// <summary>
        /// Static, so every Project instance shares this one lock: adding to one project blocks
        /// enumeration of all the others.
        /// </summary>
        private static readonly object lobj = new object();
        private string _uid;
        private string _projectName;
        private string _databaseLocation;
        /// <summary>
        /// Changed in place by AddResource and SubtractFromStats; assigning a new object through
        /// ProjectStatus drops those counts.
        /// </summary>
        private ProjectStatus _projectStatus;

        [DataMember]
        public Boolean IndexAttachments { get; set; }

        [DataMember]
        public Color BackgroundColor { get; set; }

        [DataMember]
        public Color ForegroundColor { get; set; }

        [DataMember]
        public String Uid
        {
            get { return _uid; }
            set { _uid = value; }            
        }

        [DataMember]
        public ProjectStatus ProjectStatus
        {
            get { return _projectStatus; }
            set { _projectStatus = value; }            
        }
        /// <summary>
        /// Only the resources added directly; files inside folder resources are reached through
        /// GetFilesRecursively. Stays null on a new project until the first AddResource.
        /// </summary>
        [DataMember]
        private List<Resource> Resources { get; set; }  

        public bool IsEmpty
        {
            get { return Resources == null || Resources.Count <= 0; }
        }

        /// <summary>
        /// Contains any files
        /// </summary>
        public bool ContainsFiles
        {
            get
            {
                // Reads the tally, not the list, so a project whose only folders hold no files
                // reports false even though IsEmpty is also false.
                return _projectStatus.TotalCount > 0;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets name of the project. This should be unique name within a project name space.
        /// </summary>
        [DataMember]
        public String ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        /// <summary>
        /// Gets or sets project database path. Every project has its own search index database.
        /// </summary>
        [DataMember]
        public String DatabaseLocation
        {
            get { return _databaseLocation; }
            set { _databaseLocation = value; }
        }

        /// <summary>
        /// Builds a new flat list on every read, or returns null when Resources was never created;
        /// callers take lobj before reading it.
        /// </summary>
        private List<FileResource> AllFiles
        {
            get
            {
                if (Resources != null)
                    return GetFilesRecursively(Resources);
                return null;
            }
        }
        #endregion Properties

        /// <summary>
        /// Takes a snapshot of the flattened file list under the lock, then runs the callback
        /// outside it, so other threads can change the project meanwhile and the callback sees the
        /// files as they were at the snapshot.
        /// </summary>
        public void ForEachInAllFiles(Action<FileResource> callAction)
        {
            List<FileResource> allFiles;
            lock (lobj)
                allFiles = AllFiles;
            if (allFiles == null)
                return;
            foreach (FileResource resource in allFiles)
            {
                callAction(resource);
            }
        }

        /// <summary>
        /// Unlike ForEachInAllFiles, this holds the lock for every callback and walks only
        /// top-level resources; Resources must not be null, and the callback must not add to or
        /// remove from Resources while it is being enumerated.
        /// </summary>
        public void ForEachInResources(Action<Resource> callAction)
        {
            lock (lobj)
            {
                foreach (Resource resource in Resources)
                {
                    callAction(resource);
                }
            }
        }

        /// <summary>
        /// Checks run in order: the same path in this project (case-sensitive), the same path in
        /// any project known to ProjectManager (case-insensitive), then the extension. A path is
        /// held by a project when one of its files or top-level folders has it. The first
        /// failure throws, and only a newly created empty Resources list is left behind. Example:
        /// adding C:\Mail\a.PST when another project holds c:\mail\a.pst throws with that project's
        /// name.
        /// </summary>
        public void AddResource(Resource resource)
        {
            lock (lobj)
            {
                if (Resources == null)
                {
                    Resources = new List<Resource>();
                }
                if (Resources != null && (AllFiles.Count(x => x.Path == resource.Path) > 0 || Resources.Count(x => x.Path == resource.Path) > 0))
                {
                    throw new ResourceAlreadyExistsInProjectException(Localizer.Resource_with_the_same_path_already_exists_within_this_project_);
                }

                // This loop also covers this project when it is already registered with
                // ProjectManager.
                foreach (Project p in ProjectManager.Instance.Projects)
                {
                    if (p.Resources != null)
                    {                        
                        if (p.AllFiles.Count(x => x.Path.ToLower() == resource.Path.ToLower()) > 0 || p.Resources.Count(x => x.Path.ToLower() == resource.Path.ToLower()) > 0)
                        {
                            throw new ResourceAlreadyExistsInProjectException(String.Format(Localizer.Resource_with_the_same_path_already_exists_within_a_project_, p.ProjectName));
                        }
                    }
                }

                // Folders skip the extension check; only file resources are filtered.
                if (!resource.IsDirectory)
                {
                    var rFile = resource as FileResource;

                    // Path.GetExtension returns an empty string for a path with no extension,
                    // which is what the second condition tests.
                    var ext = Path.GetExtension(rFile.Path).ToLower();
                    bool allowedExt = AllowedExts.Contains(ext);
                    // A file with no extension is still accepted when its lowercased path contains
                    // the fixed text checked here.
                    bool thunderbirdFile = rFile.Path.ToLower().Contains("thunderbird") && string.IsNullOrEmpty(ext);
                    if(!allowedExt && !thunderbirdFile)
                        throw new ArgumentException(Localizer.File_extension_is_not_supported_);
                }
                // The resource gets this project's Uid, its file name and a back-reference before
                // it is listed.
                resource.ProjectUID = _uid;

                resource.Name = Path.GetFileName(resource.Path);
                resource.Project = this;
                Resources.Add(resource);
                // A folder adds its own DirectoryStatus.TotalCount, so the tally counts files, not
                // resources: a folder holding 12 files adds 12, and a single file adds 1.
                if (resource.IsDirectory)
                {
                    _projectStatus.TotalCount += ((DirectoryResource)resource).DirectoryStatus.TotalCount;
                    ((resource as DirectoryResource)).StatusChanged += Project_StatusChanged;
                }
                else
                {
                    _projectStatus.TotalCount++;
                    ((resource as FileResource)).StatusChanged += Project_StatusChanged;                    
                }               
            }
        }

        /// <summary>
        /// Hooks each top-level resource's StatusChanged to this project, once even when called
        /// again, and calls BindChangedEvent on each top-level folder resource; Projects calls this
        /// after loading and whenever a project is added.
        /// </summary>
        public void BindChangedEventRecursievly()
        {
            lock (lobj)
            {
                if (!IsEmpty)
                {
                    foreach (Resource resource in Resources)
                    {
                        if (resource.IsDirectory)
                        {
                            (resource as DirectoryResource).StatusChanged -= Project_StatusChanged;
                            (resource as DirectoryResource).StatusChanged += Project_StatusChanged;
                            (resource as DirectoryResource).BindChangedEvent();
                        }
                        else
                        {
                            (resource as FileResource).StatusChanged -= Project_StatusChanged;
                            (resource as FileResource).StatusChanged += Project_StatusChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-raises a resource's status change as this project's, with the project as sender and
        /// the original event args.
        /// </summary>
        private void Project_StatusChanged(object sender, EventArgs e)
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, e);
            }
        }

        /// <summary>
        /// Finds the listed resource by exact, case-sensitive path; Single throws when none
        /// matches. The listed instance is removed, but the event is unhooked from the passed-in
        /// resource and the stats are taken from it, so callers pass the same object that was
        /// added.
        /// </summary>
        public void RemoveResource(Resource resource)
        {
            lock (lobj)
            {
                Resource res = Resources.Single(x => x.Path == resource.Path);
                Resources.Remove(res);


                if (resource.IsDirectory)
                {
                    ((resource as DirectoryResource)).StatusChanged -= Project_StatusChanged;
                    
                }
                else
                {
                    ((resource as FileResource)).StatusChanged -= Project_StatusChanged;
                }
                // The counts are subtracted before OnResourceRemoved fires, so handlers see the
                // updated tally.
                SubtractFromStats(ProjectStatus, resource);
                // Raised while lobj is still held, so handlers run inside the shared lock.
                if (OnResourceRemoved != null)
                {
                    OnResourceRemoved(this, new ResourceRemovedEventEventArgs()
                    {
                        Resource = resource,
                        Project = this
                    });
                }
            }
        }

        /// <summary>
        /// Reverses a resource's contribution to a tally: the project's, or that of a folder above
        /// it. A folder subtracts all four of its DirectoryStatus counts. A file always subtracts
        /// one from TotalCount. If it is Indexed, it also subtracts one from IndexedCount and its
        /// TotalItems from IndexedMailCount. If it is IndexingError, it subtracts one from InError.
        /// Example: an indexed file with 40 items lowers IndexedCount by 1 and IndexedMailCount by
        /// 40.
        /// </summary>
        internal static void SubtractFromStats(ProjectStatus status, Resource resource)
        {
            if (resource.IsDirectory)
            {
                status.TotalCount -= (resource as DirectoryResource).DirectoryStatus.TotalCount;
                status.IndexedMailCount -= (resource as DirectoryResource).DirectoryStatus.IndexedMailCount;
                status.IndexedCount -= (resource as DirectoryResource).DirectoryStatus.IndexedCount;
                status.InError -= (resource as DirectoryResource).DirectoryStatus.InError;
            }
            else
            {
                status.TotalCount--;
                if ((resource as FileResource).Status == IndexingStatus.Indexed)
                {
                    status.IndexedCount--;
                    status.IndexedMailCount -= (resource as FileResource).TotalItems;
                }
                else if ((resource as FileResource).Status == IndexingStatus.IndexingError)
                {
                    status.InError--;
                }
            }
        }

        /// <summary>
        /// Runs only for projects created in code; DataContractSerializer skips constructors when
        /// it reads the projects file, so a loaded project's status comes from the saved
        /// ProjectStatus member.
        /// </summary>
        public Project()
        {
            _projectStatus = new ProjectStatus();
        }

        /// <summary>
        /// Validates the name, then uses a new Guid in "N" format (32 hex digits, no hyphens) as
        /// Uid and puts the index directory in a subfolder named after that Uid under the projects
        /// directory. The project is not registered here; ProjectManager.CreateIndexingProject adds
        /// it.
        /// </summary>
        public static Project CreateNew(String projectName)
        {
            if (!ValidateProjectName(projectName))
            {
                throw new ArgumentException(Localizer.Project_name_should_not_be_empty_ + " " + Localizer.Project_name_can_contain_letters__digit + " " + Localizer.Project_name_length_is_limitted_to_256_chars);
            }
            var proj = new Project();
            proj._projectName = projectName;
            proj._uid = Guid.NewGuid().ToString("N");
            proj._databaseLocation = Path.Combine(Projects.ProjectsDirectoryPath, proj._uid);
            return proj;
        }


        /// <summary>
        /// Returns the top-level files first, then appends the AllFiles of each folder that reports
        /// sub-items, in list order.
        /// </summary>
        private List<FileResource> GetFilesRecursively(IEnumerable<Resource> resources)
        {
            List<FileResource> files = resources.Where(x => !x.IsDirectory).Cast<FileResource>().ToList();
            foreach (DirectoryResource folder in resources.Where(x => x.IsDirectory).Cast<DirectoryResource>().ToList())
            {
                if (folder.HasSubItems)
                {
                    files.AddRange(folder.AllFiles);
                }
            }
            return files;
        }

        /// <summary>
        /// Accepts 1 to 256 characters, each a Unicode letter, ASCII digit, hyphen, underscore,
        /// whitespace or dot. Example: "Q3 mail-2.bak" passes, while "a/b" and "" fail. A null name
        /// throws ArgumentNullException from Regex.IsMatch.
        /// </summary>
        public static bool ValidateProjectName(string name)
        {
            // Letters from any language, digests, space - hyphen, underscore dot allowed in the project name
            // the length is from 1 to 256 
            var projectNameMatch = new Regex("^[\\p{L}0-9-_\\s\\.]{1,256}$");
            return projectNameMatch.IsMatch(name);
        }
    }
}
