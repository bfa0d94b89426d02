/*
 * Lazily created single access point for the loaded project list. LoadProjects or NewProjects must
 * run first, because the project and resource methods go straight to the Projects object they set.
 * The resource methods only pass the project Uid through to Projects. It also deletes index
 * directories from disk and saves the list, retrying when serialization hits a collection that is
 * being modified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using MailIndexer.IndexingResource;
using Thread = System.Threading.Thread;

namespace MailIndexer.ProjectManagement
{
    /// <summary>
    /// This class is a singleton that manages opening/loading, modifying, and deletion of the indexing projects
    /// </summary>
    public sealed class ProjectManager
    {
        #region Private fields
        private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(ProjectManager));
        private Projects _projects;
        private static object syncRoot = new Object();
        /// <summary>
        /// Volatile, so the unlocked null check in Instance sees a fully built instance once
        /// another thread has published it.
        /// </summary>
        private static volatile ProjectManager instance = null;
        private const int SAVE_ATTEMPTS = 10;
        #endregion Private fields

        #region Constructor
        private ProjectManager() { }
        #endregion Constructor

        /// <summary>
        /// Any load failure, including a malformed file, is rethrown as
        /// UnableToLoadProjectsFileException with the file path, keeping the original as the inner
        /// exception; _projects keeps its previous value.
        /// </summary>
        public void LoadProjects()
        {
            try
            {
                _projects = Projects.Load();
            }
            catch (Exception exc)
            {
                throw new UnableToLoadProjectsFileException(String.Format(Localizer.Unable_to_load_projects_file__File_may_be_corrupted_, Projects.ProjectsFilePath), exc);
            }
        }

        /// <summary>
        /// Replaces the in-memory list with an empty one and immediately overwrites the projects
        /// file, discarding any saved projects.
        /// </summary>
        public void NewProjects()
        {
            _projects = new Projects();
            _projects.Save();
        }

        #region Public members

        #region Properties
        /// <summary>
        /// Gets instance of the ProjectManager. There is only one instance (ProjectManager is a singltone)
        /// </summary>
        public static ProjectManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock after creation, and the
                // inner check stops two threads that both saw null from each building an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ProjectManager();
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Sums IndexedMailCount only over projects whose tally has at least one file; returns 0
        /// before any projects are loaded.
        /// </summary>
        public long TotalIndexed
        {
            get
            {
                long indexed = 0;
                if (Projects != null)
                {
                    foreach (Project project in Projects)
                    {
                        if (project.ContainsFiles)
                        {
                            indexed += project.ProjectStatus.IndexedMailCount;
                        }
                    }
                }
                return indexed;
            }
        }
        /// <summary>
        /// Creates new indexing project and adds it to projects
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Project CreateIndexingProject(String name)
        {
            // CreateNew checks the name format and Projects.Add checks that the name is unique;
            // either failure throws before anything is added. Nothing is saved here.
            Project project = Project.CreateNew(name);
            _projects.AddProject(project);
            return project;
        }

        /// <summary>
        /// Remove project with specified id from projects 
        /// </summary>
        /// <param name="uid"></param>
        public void RemoveProject(String uid)
        {
            // Throws ArgumentException when no project has that Uid; the index files on disk stay
            // until DeleteProjectIndexFiles is called.
            _projects.Remove(uid);
        }

        public void DeleteProjectIndexFiles(Project prj)
        {
            // Deletes the project's index directory and everything in it; a missing directory is
            // ignored.
            var dir = new DirectoryInfo(prj.DatabaseLocation);
            if (dir.Exists)
                dir.Delete(true);
        }

        public void DeleteAllProjectFilesAndIndexDirectories()
        {
            // Removes the whole application data directory, including the projects file itself,
            // not just the index folders.
            var dir = new DirectoryInfo(Projects.ProjectsDirectoryPath);
            if (dir.Exists)
                dir.Delete(true);
        }

        public FileResource AddFileToProject(String uid, String filePath)
        {
            return _projects.AddFileToProject(uid, filePath);
        }

        public DirectoryResource AddDirectoryToProject(String uid, String dirPath)
        {
            return _projects.AddDirectoryToProject(uid, dirPath);
        }

        public void RemoveResourceFromProject(String uid, Resource resource)
        {
            _projects.RemoveResourceFromProject(uid, resource);
        }

        /// <summary>
        /// Gets list of projects that are currently opened
        /// </summary>
        public Projects Projects
        {
            get
            {
                return _projects;
            }
        }

        #endregion Properties

        /// <summary>
        /// Saves projects, retrying a few times when the list changes while it is written.
        /// </summary>
        public void SaveProjects()
        {
            // Loops until Save completes. Only InvalidOperationException is caught and logged, so
            // any other error, such as a disk failure, escapes on the first attempt. The catch
            // assumes the list changed during serialization, so the next pass writes it again; an
            // InvalidOperationException that lasts escapes on the last attempt.
            bool saved = false;
            int attempts = 0;
            while (!saved)
            {
                try
                {
                    _projects.Save();
                    saved = true;
                }
                catch (InvalidOperationException e) when (++attempts < SAVE_ATTEMPTS)
                {
                    // project collection has been modified
                    // try to save it again
                    Log.Error("Error saving projects file.", e);
                }
            }
        }
        #endregion Public members
    }
}
