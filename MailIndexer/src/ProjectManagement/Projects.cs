/*
 * The serializable list of all projects and the projects file it is stored in. Adding and removing
 * projects or resources takes a static lock and sets Changed, which Save clears after writing the
 * whole list to projects.xml under the user's application data folder with DataContractSerializer.
 * Load reads that file back, or creates and saves an empty list when none exists, then hooks each
 * project's status events and applies a one-off default for IndexAttachments. Status changes from
 * any project are re-raised as ProjectStatusChanged and also mark the list changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using MailIndexer.IndexingResource;

namespace MailIndexer.ProjectManagement
{
    [Serializable]
    [CollectionDataContract]
    public class Projects : IEnumerable<Project>
    {
        public delegate void ProjectChangedEventHandler(object sender, ProjectChangedEventArgs projectChangedEventArgs);

        /// <summary>
        /// Unlike the other handlers, this delegate takes the event args first and the sender
        /// second.
        /// </summary>
        public delegate void ProjectAddedEventHandler(ProjectAddedEventArgs projectAddedEventArgs, object sender);

        public delegate void ProjectRemovingEventHandler(object sender, ProjectRemovingEventArgs projectRemovingEventArgs);

        public event ProjectChangedEventHandler ProjectChanged;
        public event EventHandler ProjectStatusChanged;
        public event ProjectAddedEventHandler ProjectAdded;
        public event ProjectRemovingEventHandler ProjectRemoving;
        public event EventHandler<EventArgs> ProjectRemoved;
        public event ResourceRemovedEventHandler ProjectResourceRemoved;

        /// <summary>
        /// Folder names under application data where the projects file and the index directories
        /// live.
        /// </summary>
        public static string COMPANY_PART = "Zaltenor, LLC";
        public static string PRODUCT_PART = "MailIndexer";
        
        /// <summary>
        /// Cached on first read; because they are static, every Projects instance shares them.
        /// </summary>
        private static string _path;
        private static string _projectsDirPath;

        /// <summary>
        /// Set by every add, remove and status change and cleared by Save; nothing in this class
        /// saves automatically.
        /// </summary>
        public bool Changed { get; set; }
        /// <summary>
        /// Static lock shared by all Projects instances and separate from Project's lock; the add
        /// and remove methods here take this lock first, then Project's.
        /// </summary>
        static object locker = new object();

        public int Count
        {
            get { return IndexingProjects != null ? IndexingProjects.Count : 0; }
        }

        [DataMember]
        private List<Project> IndexingProjects { get; set; }

        #region Constructor
        public Projects()
        {
            IndexingProjects = new List<Project>();
        }
        #endregion Constructor

        #region Indexer
        /// <summary>
        /// Getting reads by position. Setting inserts at that position and shifts later projects up
        /// instead of replacing one, and skips the name check and event hooks that Add performs.
        /// </summary>
        public Project this[int index]
        {
            get
            {
                return IndexingProjects[index];
            }
            set
            {
                IndexingProjects.Insert(index, value);
            }
        }
        #endregion Indexer

        #region IndexingProjects
        #region IEnumerable implementation
        public IEnumerator<Project> GetEnumerator()
        {
            return IndexingProjects.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion IEnumerable implementation

        #region Adding/remove resources from projects
        /// <summary>
        /// Single throws when no project, or more than one, has the Uid. Errors from FromPath or
        /// AddResource, such as a duplicate path or an unsupported extension, propagate before
        /// Changed is set. Nothing is saved; the caller must call Save or
        /// ProjectManager.SaveProjects.
        /// </summary>
        public FileResource AddFileToProject(String uid, String filePath)
        {
            lock (locker)
            {
                Project project = IndexingProjects.Single(x => x.Uid == uid);
                FileResource rsrc = FileResource.FromPath(filePath, project);
                project.AddResource(rsrc);
                projectsChanged();
                return rsrc;
            }
        }

        /// <summary>
        /// Works the same way as AddFileToProject, for a folder; AddResource adds the folder's file
        /// count to the project tally.
        /// </summary>
        public DirectoryResource AddDirectoryToProject(String uid, String dirPath)
        {
            lock (locker)
            {
                Project project = IndexingProjects.Single(x => x.Uid == uid);
                DirectoryResource dr = DirectoryResource.FromPath(dirPath, project);
                project.AddResource(dr);
                projectsChanged();
                return dr;
            }
        }

        public void RemoveResourceFromProject(String uid, Resource resource)
        {
            lock (locker)
            {
                // Single throws for an unknown Uid, and Project.RemoveResource throws when the
                // path is not listed.
                IndexingProjects.Single(x => x.Uid == uid).RemoveResource(resource);
                projectsChanged();
            }
        }
        #endregion Adding/remove resources from projects


        private void projectsChanged()
        {
            Changed = true;
        }
        /// <summary>
        /// Adds an indexing project
        /// </summary>
        /// <param name="prj"></param>
        public void AddProject(Project prj)
        {
            // Works like Add but also marks the list changed; Add on its own leaves Changed as it
            // was.
            lock (locker)
            {
                Add(prj);
                projectsChanged();
            }
        }

        /// <summary>
        /// Adds an indexing project to the list
        /// </summary>
        public void Add(Project indexingProject)
        {
            lock (locker)
            {
                // Names are compared lowercased and trimmed, so " Inbox" and "inbox " clash; the
                // Uid is not checked.
                if (IndexingProjects.Count(x => x.ProjectName.ToLower().Trim() == indexingProject.ProjectName.ToLower().Trim()) > 0)
                {
                    throw new ArgumentException(Localizer.Project_with_the_same_name_already_exists_);
                }
                IndexingProjects.Add(indexingProject);
                // Hooks the project's events so that resource removals and status changes surface
                // as ProjectResourceRemoved and ProjectStatusChanged.
                indexingProject.OnResourceRemoved += Prj_OnResourceRemoved;
                indexingProject.StatusChanged += IndexingProject_StatusChanged;
                indexingProject.BindChangedEventRecursievly();
            }
        }

        private void Prj_OnResourceRemoved(object sender, ResourceRemovedEventEventArgs e)
        {
            if (ProjectResourceRemoved != null)
            {
                ProjectResourceRemoved(sender, e);
            }
        }

        /// <summary>
        /// Removes indexing project with specified id
        /// </summary>
        /// <param name="uid">Id of the project to remove</param>
        public void Remove(String uid)
        {
            lock (locker)
            {
                // Checked first so that an unknown Uid gives a readable ArgumentException instead
                // of the InvalidOperationException from Single.
                if (IndexingProjects.Count(x => x.Uid == uid) <= 0)
                {
                    throw new ArgumentException(Localizer.Project_with_that_name_doesn_t_exist_);
                }
                Project project = IndexingProjects.Single(x => x.Uid == uid);
                // ProjectRemoving fires while the project is still listed. The project is then
                // removed, its indexer work is cancelled with the Deleting reason, and
                // ProjectRemoved fires last, all under the lock.
                if (ProjectRemoving != null)
                {
                    ProjectRemoving(this, new ProjectRemovingEventArgs() { Project = project });
                }
                IndexingProjects.Remove(project);
                Indexer.Instance.CancelProjectOperations(project, CancelOperationReason.Deleting);
                projectsChanged();
                if (ProjectRemoved != null)
                {
                    ProjectRemoved(this, new EventArgs());
                }
            }
        }
        #endregion IndexingProjects

        /// <summary>
        /// Save current projects object to the projects file
        /// </summary>
        public void Save()
        {
            // Creates the directory if needed, then overwrites projects.xml with FileMode.Create
            // and FileShare.None, so no other reader or writer can open the file while it is
            // written. Changed is cleared only after a successful write; if serialization throws,
            // Changed stays true.
            lock (locker)
            {
                var dir = new DirectoryInfo(ProjectsDirectoryPath);
                if (!dir.Exists)
                {
                    dir.Create();
                }
                using (var myStream = new FileStream(ProjectsFilePath, FileMode.Create,
                                                     FileAccess.Write, FileShare.None))
                {
                    var ser = new DataContractSerializer(GetType());
                    // Also locks on this instance during serialization, so code elsewhere that
                    // locks the Projects object is kept out while it is written.
                    lock (this)
                    {
                        ser.WriteObject(myStream, this);
                    }
                    myStream.Flush();
                    myStream.Close();
                }
                Changed = false;
            }
        }

        /// <summary>
        /// Hooks each loaded project's status event and has it bind its resources' events; Load calls
        /// this once after reading the file. The serializer has already passed each project through
        /// Add, which hooks the same events, so each is hooked only once.
        /// </summary>
        private void bindChangedEvent()
        {
            foreach (Project proj in IndexingProjects)
            {
                proj.StatusChanged -= IndexingProject_StatusChanged;
                proj.StatusChanged += IndexingProject_StatusChanged;
                proj.BindChangedEventRecursievly();
            }
        }

        /// <summary>
        /// A status change in any project marks the list changed and is re-raised with the original
        /// sender, which is the project.
        /// </summary>
        void IndexingProject_StatusChanged(object sender, EventArgs e)
        {
            Changed = true;
            if (ProjectStatusChanged != null)
                ProjectStatusChanged(sender, new EventArgs());
        }

        public static String ProjectsFilePath
        {
            get
            {
                if (String.IsNullOrWhiteSpace(_path))
                {
                    _path = Path.Combine(ProjectsDirectoryPath, "projects.xml");
                }
                return _path;
            }
        }

        public static String ProjectsDirectoryPath
        {
            get
            {
                if (String.IsNullOrWhiteSpace(_projectsDirPath))
                {
                    // Combines the application data folder, COMPANY_PART and PRODUCT_PART. Because
                    // the result is cached, changing those fields after first use has no effect.
                    _projectsDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                    COMPANY_PART, PRODUCT_PART);
                }
                return _projectsDirPath;
            }
        }

        /// <summary>
        /// Creates the directory if it is missing. With no projects file, it writes and returns an
        /// empty list. Otherwise it deserializes the file under a shared-read lock, and any
        /// exception propagates to the caller, which ProjectManager wraps.
        /// </summary>
        public static Projects Load()
        {            
            Projects projects = null;
            DirectoryInfo dir = null;
            
            dir = new DirectoryInfo(ProjectsDirectoryPath);
            if (!dir.Exists)
            {
                dir.Create();
            }
            
            if (!new FileInfo(ProjectsFilePath).Exists)
            {
                var prjs = new Projects();
                prjs.Save();
                return prjs;
            }

            using (var myStream = new FileStream(ProjectsFilePath, FileMode.Open, FileAccess.Read,
                                                 FileShare.Read))
            {
                var ser = new DataContractSerializer(typeof(Projects));
                projects = (Projects)ser.ReadObject(myStream);
                myStream.Flush();
                myStream.Close();
            }
            // Events are bound before applyVersionChanges, which may set IndexAttachments and
            // save.
            projects.bindChangedEvent();
            projects.applyVersionChanges();
            return projects;
        }

        /// <summary>
        /// Set's default value of IndexAttachments to the saved projects on MailIndexer v1.5.3 upgrade
        /// </summary>
        private void applyVersionChanges()
        {
            // Runs only when the running assembly's version is at most 1.5.3.0. It rereads the
            // file as XML, and when no Project element has an IndexAttachments child, it sets
            // IndexAttachments to true on every project and saves. If any project already has that
            // element, nothing changes.
            var versionSince = new Version(1, 5, 3, 0);
            Version curVersion = this.GetType().Assembly.GetName().Version;
            if (curVersion <= versionSince)
            {
                var document = new XmlDocument();
                document.Load(ProjectsFilePath);
                XmlNodeList projectXmlNodes = document.DocumentElement.GetElementsByTagName("Project");
                bool projectDataWas_1_5_3_x = false;

                foreach (var projectXmlNode in projectXmlNodes)
                {
                    XmlNodeList attachmentsNode = (projectXmlNode as XmlElement).GetElementsByTagName("IndexAttachments");
                    if (attachmentsNode != null && attachmentsNode.Count > 0)
                    {
                        projectDataWas_1_5_3_x = true;
                        break;

                    }
                }
                if (!projectDataWas_1_5_3_x)
                {
                    foreach (Project project in this)
                    {
                        project.IndexAttachments = true;
                    }
                    this.Save();
                }
            }
        }
    }
}
