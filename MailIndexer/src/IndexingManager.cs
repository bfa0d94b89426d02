/*
 * Runs one background STA thread that, about once a second, lets the resource watcher and then the
 * indexer do their pending work, and saves projects marked as changed. Stop halts the watcher and
 * the indexer, clears the running flag so the loop ends after its current pass, and saves
 * projects.
 */
using System;
using System.Threading;
using log4net;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;

namespace MailIndexer
{
    public class IndexingManager
    {
        #region Static fields & constructor

        private static volatile IndexingManager instance;
        private static object syncRoot = new Object();
        private static readonly ILog Log = LogManager.GetLogger(typeof(IndexingManager));

        public static IndexingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new IndexingManager();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion



        #region Starting/Executing manager thread

        private volatile bool _running;

        /// <summary>
        /// Returns at once; each call starts a new thread.
        /// </summary>
        public void Start()
        {
            _running = true;
            
            var t = new Thread(run);
            t.SetApartmentState(ApartmentState.STA);
            t.Name = "IndexingManager Thread";
            t.Priority = ThreadPriority.Highest;
            t.Start();
        }

        /// <summary>
        /// Does not wait for the thread to finish. The indexer leaves its loop after the current
        /// operation because of its stop flag.
        /// </summary>
        public void Stop()
        {
            ResourceWatcher.Instance.Stop();
            Indexer.Instance.Stop();

            _running = false;

            ProjectManager.Instance.SaveProjects();
        }

        /// <summary>
        /// Indexer.Execute returns only once its queue is empty or it is stopped, so one pass can
        /// last much longer than the one-second sleep.
        /// </summary>
        private void run()
        {
            while (_running)
            {
                ResourceWatcher.Instance.Execute();
                Indexer.Instance.Execute();
                if (ProjectManager.Instance.Projects != null && ProjectManager.Instance.Projects.Changed)
                {
                    ProjectManager.Instance.SaveProjects();
                }

                Thread.Sleep(1000);
            }
        }
        #endregion
    }
}
