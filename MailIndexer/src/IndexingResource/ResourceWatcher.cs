/*
 * Brings each project's resource tree in line with the disk, doing one pass per Execute call. The
 * pass walks every non-empty project's top-level resources and, recursively, the subitems of each
 * existing directory. It adds folders and allowed-extension files that have appeared, removes
 * resources whose path is gone, and raises an event for each. For files it also compares the
 * stored size and write time with the disk, and hands unindexed, queued or abandoned files to
 * Indexer.Instance. The watcher is a lazily created singleton, and Projects must be set before
 * Execute does anything.
 */
using System;
using System.IO;
using System.Collections.Generic;

using MailIndexer.ProjectManagement;
using System.Linq;

namespace MailIndexer.IndexingResource
{
    public class ResourceWatcher
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ResourceWatcher));

        /// <summary>
        /// volatile together with the double check in Instance, so a thread that reads it as
        /// non-null also sees a fully constructed object.
        /// </summary>
        static volatile ResourceWatcher instance;
        static object syncRoot = new System.Object();
        private const int RES_CHECK_INTERVAL = 3000;

        ResourceWatcher()
        {
        }

        public static ResourceWatcher Instance
        {
            get
            { 
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ResourceWatcher();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Set only by Stop and never reset, like the indexer's stop, so once stopped Execute does
        /// nothing.
        /// </summary>
        public void Stop() { this._running = false; }
        volatile bool _running = true;

        public Projects Projects { get; set; }

        /// <summary>
        /// Does nothing when stopped or when Projects is null or empty. An
        /// InvalidOperationException, raised when a collection changes during enumeration, ends
        /// only this pass; the next call walks everything again.
        /// </summary>
        public void Execute()
        {
            if (_running && Projects != null && Projects.Count > 0)
            {
                try
                {
                    ProcessProjects();
                }
                catch (InvalidOperationException ex)
                {
                    //var list modified by another process while enumerating
                    Log.Error("Log and skip. Resource is removed from project.", ex);
                }
            }
        }

        public delegate void FileChangedEventHandler(object sender, FileChangedEventArgs fileChangedEventArgs);
        public event FileChangedEventHandler FileChanged;

        public delegate void FileAddedEventHandler(object sender, FileAddedEventArgs fileAddedEventArgs);
        public event FileAddedEventHandler FileAdded;

        public delegate void FileRemovedEventHandler(object sender, FileRemovedEventArgs fileRemovedEventArgs);
        public event FileRemovedEventHandler FileRemoved;

        public delegate void DirectoryRemovedEventHandler(object sender, DirectoryRemovedEventArgs directoryRemovedEventArgs);
        public event DirectoryRemovedEventHandler DirectoryRemoved;

        public delegate void DirectoryAddedEventHandler(object sender, DirectoryAddedEventArgs directoryAddedEventArgs);
        public event DirectoryAddedEventHandler DirectoryAdded;

        public delegate void UnindexedFileEncounteredEventHandler(object sender, FileEventArgs fileEventArgs);
        public event UnindexedFileEncounteredEventHandler UnindexedFileEncountered;

        private void ProcessProjects()
        {
            // Each project runs inside its own try, so a collection change in one project does not
            // stop the others.
            foreach (var project in this.Projects)
            {
                if (project.IsEmpty) continue;
                try
                {
                    ProcessResourcesRecur(project, null);
                }
                catch (InvalidOperationException ex)
                {
                    //var list modified by another process while enumerating
                    Log.Error("Log and skip. Resource is removed from project.", ex);
                }
            }
        }

        /// <summary>
        /// A null parent means the project's top level. Removals are collected and applied after
        /// the enumeration, because removing from the HashSet while ForEachInSubItems iterates it
        /// would throw. At the top level ProcessResource removes from the project directly, so
        /// toRemoves stays empty there.
        /// </summary>
        private void ProcessResourcesRecur(Project project, DirectoryResource parent)
        {
            var toRemoves = new List<Resource>();
            if(parent == null)
                project.ForEachInResources((resource) => ProcessResource(resource, project, parent, ref toRemoves));
            else
                parent.ForEachInSubItems((resource) => ProcessResource(resource, project, parent, ref toRemoves));

            if (toRemoves != null && toRemoves.Count > 0)
            {
                foreach (var resource in toRemoves)
                    parent.RemoveSubitem(resource);
            }
        }

        private void ProcessResource(Resource resource, Project project, DirectoryResource parent, ref List<Resource> toRemoves)
        {
            if (resource.IsDirectory)
            {
                var dirRes = resource as DirectoryResource;

                //build up file system
                var directory = new DirectoryInfo(resource.Path);     
                if (directory.Exists)
                {
                    // Only direct subfolders are checked here. Each one is rebuilt with its whole
                    // subtree and compared by Path, so a known folder's copy is discarded and a
                    // new folder arrives together with the files under it.
                    foreach (var d in directory.GetDirectories())
                    {
                        //add new
                        var newRes = DirectoryResource.FromPath(d.FullName, project);
                        if (!dirRes.SubitemExists(newRes))
                        {
                            newRes.Parent = resource;
                            newRes.Project = project;
                            dirRes.AddSubItem(newRes);
                            // Its files join the totals of every folder above it and of the project.
                            for (Resource r = dirRes; r is DirectoryResource; r = r.Parent)
                                (r as DirectoryResource).DirectoryStatus.TotalCount += newRes.DirectoryStatus.TotalCount;
                            project.ProjectStatus.TotalCount += newRes.DirectoryStatus.TotalCount;
                            // Raised once per new folder. The files inside newRes came with it and
                            // get no FileAdded of their own.
                            if (DirectoryAdded != null)
                                DirectoryAdded(this, new DirectoryAddedEventArgs()
                                {
                                    Project = project,
                                    Resource = newRes
                                });
                        }
                    }

                    // Uses the same extension filter as DirectoryResource.FromPath, so the watcher
                    // adds only files the initial scan would also have taken.
                    foreach (var f in directory.GetFilesByExtensions(Project.AllowedExts.ToArray()))
                    {
                        //add new
                        var newRes = FileResource.FromPath(f.FullName, project);
                        if (!dirRes.SubitemExists(newRes))
                        {
                            newRes.Parent = resource;
                            newRes.Project = project;
                            dirRes.AddSubItem(newRes);
                            for (Resource r = dirRes; r is DirectoryResource; r = r.Parent)
                                (r as DirectoryResource).DirectoryStatus.TotalCount++;
                            project.ProjectStatus.TotalCount++;
                            if (FileAdded != null)
                                FileAdded(this, new FileAddedEventArgs()
                                {
                                    Project = project,
                                    Resource = newRes,
                                    Parent = dirRes
                                });
                        }
                    }

                    // Recursing after the additions means new entries are checked in this same
                    // pass.
                    if (dirRes.HasSubItems)
                        ProcessResourcesRecur(project, dirRes);
                }
                else // sub directory watching
                {
                    //a nested directory is removed by its parent, a top-level one from the project
                    if (parent != null) toRemoves.Add(dirRes);
                    else project.RemoveResource(dirRes);

                    //removed notification
                    if (this.DirectoryRemoved != null)
                    {
                        this.DirectoryRemoved(this, new DirectoryRemovedEventArgs()
                        {
                            Resource = dirRes,
                            Project = project
                        });
                    }
                }
            }
            else // file watching
            {
                var res = resource as FileResource;
                var file = new FileInfo(res.Path);
                // For an existing file the action depends on Status. IndexingError matches no
                // branch, so a failed file is not retried here.
                if (file.Exists)
                {
                    //detect file change
                    if (res.Status == IndexingStatus.Indexed)
                    {
                        // A change means a write time or size different from the values stored by
                        // FromPath. FileChanged carries the new values, and res itself is left
                        // unchanged here.
                        if ((res.LMDate != file.LastWriteTime || res.LRSize != file.Length)  && this.FileChanged != null)
                            this.FileChanged(this, new FileChangedEventArgs()
                            {
                                Resource = res,
                                Project = project,
                                LastWriteTime = file.LastWriteTime,
                                Size = file.Length
                            });
                    }
                    else if (res.Status == IndexingStatus.NotIndexed || res.Status == IndexingStatus.Queued)
                    {
                        // NotIndexed and Queued files are handed to the indexer again on every
                        // pass for as long as they stay in those states.
                        Indexer.Instance.AddToIndex(res, res.Project);
                    }
                    else if (res.Status == IndexingStatus.IndexingInProgress && !Indexer.Instance.ScheduledOrCurrent(res))
                    {
                        //a previous indexing has been left uncomplete => ...rescan it: the add deletes
                        //the file's earlier documents first, and a remove would take its node off the tree
                        // Setting Status raises StatusChanged up the tree, and on the next pass
                        // the NotIndexed branch hands the file back to the indexer.
                        res.Status = IndexingStatus.NotIndexed;
                    }
                }
                else
                {
                    // Same split as for folders: nested files wait in toRemoves, while top-level
                    // ones leave the project at once.
                    if (parent != null) toRemoves.Add(resource);
                    else project.RemoveResource(resource);

                    //removed notification
                    if(this.FileRemoved != null)
                    {
                        this.FileRemoved(this, new FileRemovedEventArgs()
                            {
                                Resource = res,
                                Project = project
                            });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parent is set only for FileAdded in the code shown; FileChanged and FileRemoved leave it
    /// null.
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        public Project Project { get; set; }
        public FileResource Resource { get; set; }
        public DirectoryResource Parent { get; set; }
    }

    public class FileAddedEventArgs : FileEventArgs
    {
    }

    public class FileRemovedEventArgs : FileEventArgs
    {
    }

    public class FileChangedEventArgs : FileEventArgs
    {
        public DateTime LastWriteTime { get; set; }
        public long Size { get; set; }
    }

    public class DirectoryEventArgs
    {
        public Project Project { get; set; }
        public DirectoryResource Resource { get; set; }

    }
    public class DirectoryRemovedEventArgs : DirectoryEventArgs
    {
    }

    public class DirectoryAddedEventArgs : DirectoryEventArgs
    {
    }
}
