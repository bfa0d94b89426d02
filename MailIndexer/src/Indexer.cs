/*
 * Runs queued add, reindex and remove requests against a per-project Lucene index, one request at
 * a time, on whatever thread calls Execute. The public methods only enqueue Operation objects or
 * raise abort flags. Execute drains the queue, and ProcessOperation opens or reuses an IndexWriter
 * for the project's database folder, deletes the file's existing documents and, for add or
 * reindex, hands the file to one of two mail parsers. The parsers call back once per message, and
 * the callbacks turn each message, and optionally its attachments, into documents written through
 * the shared writer; they use _currentOperation to know which file and settings apply. The writer
 * is committed when the project changes, before a reindex and when the queue runs empty; a file
 * that fails or is aborted has its own changes taken back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using Zaltenor.Mail.Details;
using Lucene.Net.Index;
using IndexWriter = Lucene.Net.Index.IndexWriter;

namespace MailIndexer
{
    public class Indexer
    {
        #region Static fields & constructor

        private static volatile Indexer instance;
        private static object syncRoot = new object();
        private static readonly ILog Log = LogManager.GetLogger(typeof(Indexer));

        /// <summary>
        /// Created lazily on first access. The null check is repeated inside the lock so two
        /// threads arriving together still get a single instance, and the volatile field makes the
        /// published reference visible to other threads.
        /// </summary>
        public static Indexer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new Indexer();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion

        #region Events & fields
        
        public event MailIndexer.ProjectManagement.ResourceRemovedEventHandler ResourceRemovedFromIndex;
        public event Action<object,Operation> IndexingComplete;

        /// <summary>
        /// Set only by Stop and never reset, so once stopped this instance takes no further
        /// operations from the queue.
        /// </summary>
        private volatile bool _stop;
        /// <summary>
        /// The cancel methods replace this queue with a filtered copy instead of editing it in
        /// place; volatile makes readers see whichever instance is current.
        /// </summary>
        private volatile ConcurrentQueue<Operation> _operationQueue; 
        private Zaltenor.Mail.Details.MailManagerEx _mailManager;
        private MailManagerNewParser _mailManagerNewParser;
        /// <summary>
        /// Set by Execute for the length of ProcessOperation and cleared in its finally block. The
        /// per-message callbacks depend on it being set while a file is being read.
        /// </summary>
        private Operation _currentOperation;
        public Operation CurrentOperation => _currentOperation;
        /// <summary>
        /// Stays open across consecutive operations on the same project. It is committed when
        /// another project's operation arrives, before a reindex and when the queue empties, and
        /// rolled back when a reindex sets _rollingBack.
        /// </summary>
        private IndexWriter _currentWriter;
        /// <summary>
        /// Set when a file throws or is aborted. Execute then takes back that file's changes alone:
        /// a reindex by a rollback to the commit made just before it, an add by deleting the
        /// documents it wrote.
        /// </summary>
        private volatile bool _rollingBack;
        /// <summary>
        /// Raised by RemoveFromIndex, the cancel methods and Stop. The next message callback
        /// consumes it: that callback cancels the parser and resets the flag, so it affects one
        /// file only; a flag that no callback consumed is cleared when its operation ends.
        /// </summary>
        private volatile bool _abortCurrentOperation;
        
        #endregion
        
        /// <summary>
        /// Enumerates a snapshot of the queue each time it is read, so the cost grows with queue
        /// length.
        /// </summary>
        public int RemoveOperationsCount => _operationQueue.Count(x=>x.Kind == OperationKind.Remove);

        /// <summary>
        /// The status changes to Queued at once, before any work is done. Nothing checks for
        /// duplicates, so the same file can be queued twice; each run deletes the file's earlier
        /// documents first, so the later pass replaces the earlier one.
        /// </summary>
        public void AddToIndex(FileResource resource, Project proj)
        {
            resource.Status = IndexingStatus.Queued;
            _operationQueue.Enqueue(new Operation(resource, proj, OperationKind.Add));
        }

        /// <summary>
        /// If the file is being indexed right now, the abort flag is raised as well, and the remove
        /// queued behind it deletes what the rollback of that file leaves in the index.
        /// </summary>
        public void RemoveFromIndex(FileResource resource, Project proj)
        {
            var current = _currentOperation;
            if (current != null && resource == current.Resource)
            {
                _abortCurrentOperation = true;
            }

            _operationQueue.Enqueue(new Operation(resource, proj, OperationKind.Remove));
        }

        /// <summary>
        /// IndexedCount and IndexedMailCount are lowered here, on the project and on every ancestor
        /// folder, because updateResAndProjectStats raises them again on success. Without this step,
        /// reindexing an already indexed file would count it twice. The write time and size passed in
        /// by the caller are stored on the resource.
        /// </summary>
        public void Reindex(FileResource resource, Project proj, DateTime fileLastWriteTime, long fileSize)
        {
            if (resource.Status == IndexingStatus.Indexed)
            {
                proj.ProjectStatus.IndexedCount--;
                proj.ProjectStatus.IndexedMailCount -= resource.TotalItems;

                Resource r = resource.Parent;
                while (r is DirectoryResource)
                {
                    (r as DirectoryResource).DirectoryStatus.IndexedCount--;
                    (r as DirectoryResource).DirectoryStatus.IndexedMailCount -= resource.TotalItems;
                    r = r.Parent;
                }
            }
            
            resource.Status = IndexingStatus.Queued;
            _operationQueue.Enqueue(new Operation(resource, proj, OperationKind.Reindex));
            resource.LMDate = fileLastWriteTime;
            resource.LRSize = fileSize;
        }
        
        /// <summary>
        /// Matches on the exact, case-sensitive Path string rather than on the object reference,
        /// unlike the cancel methods.
        /// </summary>
        public bool ScheduledOrCurrent(FileResource res)
        {
            var current = _currentOperation;
            return _operationQueue.Count(x => x.Resource.Path == res.Path) > 0 ||
                (current != null && current.Resource.Path == res.Path);
        }

        /// <summary>
        /// The running file is cancelled at its next message callback. Execute leaves its loop
        /// after that operation's ProcessOperation returns.
        /// </summary>
        public void Stop()
        {
            _stop = true;
            _abortCurrentOperation = true;
        }

        #region Constructors & initializers

        /// <summary>
        /// One parser of each kind is created here and reused for every file. Both parsers share
        /// the begin handler, so either one sets TotalItems. The finish handler of the PST parser
        /// does nothing; completion is raised from ProcessOperation's finally block instead.
        /// </summary>
        private Indexer()
        {
            _operationQueue = new ConcurrentQueue<Operation>();
            
            _mailManager = new Zaltenor.Mail.Details.MailManagerEx();
            _mailManager.OnMailRead += _mailManager_OnMailRead;
            _mailManager.OnMailFileReadBegin += _mailManager_OnMailFileReadBegin;
            _mailManagerNewParser = new MailManagerNewParser();
            _mailManagerNewParser.OnMailRead += _mailManagerNewParser_OnMailRead;
            _mailManagerNewParser.OnMailFileReadFinished += _mailManagerNewParser_OnMailFileReadFinished;
            _mailManagerNewParser.OnMailFileReadBegin += _mailManager_OnMailFileReadBegin;
        }

        #endregion

        /// <summary>
        /// Returns when the queue is empty or Stop has been called, taking back each failed or
        /// aborted file's changes as it ends and committing the rest at the end. Exceptions from
        /// ProcessOperation are not caught, so they leave this method with the writer still open.
        /// </summary>
        public void Execute()
        {
            while (_operationQueue != null && _operationQueue.Count > 0)
            {
                if (_stop || _operationQueue.Count <= 0)
                {
                    break;
                }

                Operation op = null;
                
                // A cancel on another thread may have emptied the queue since the checks above;
                // the loop's condition then ends the pass.
                if (!_operationQueue.TryDequeue(out op))
                {
                    continue;
                }

                _currentOperation = op;
                ProcessOperation(_currentOperation);

                // A failed or aborted file takes back its own changes alone, and the flag is
                // cleared for the next file. A reindex was committed before it began, so the
                // rollback restores the file's earlier documents; a new file only had its own
                // documents written since, and those are deleted.
                if (_currentWriter != null && _rollingBack)
                {
                    if (op.Kind == OperationKind.Reindex)
                    {
                        _currentWriter.Rollback();
                        _currentWriter = null;
                    }
                    else
                    {
                        LuceneHelper.DeleteMailFileFromIndex(_currentWriter, op.Resource.Path.ToLower());
                    }
                    _rollingBack = false;
                }
            }

            // Commits the pending work of the pass.
            if (_currentWriter != null)
            {
                FlushWriter();
            }
        }

        private void ProcessOperation(Operation op)
        {
            try
            {
                // The writer's folder and the project's DatabaseLocation are compared ignoring
                // case and any leading or trailing backslashes. For example, "C:\Idx\P1\" and
                // "c:\idx\p1" count as the same folder, so the writer is reused. A different
                // folder commits the old writer before a new one is opened.
                if (_currentWriter == null || ((Lucene.Net.Store.FSDirectory)_currentWriter.Directory).Directory.FullName.ToLower().Trim('\\') != op.Project.DatabaseLocation.ToLower().Trim('\\'))
                {
                    if (_currentWriter != null)
                    {
                        FlushWriter();
                    }
                    _currentWriter = LuceneHelper.CreateWriter(op.Project.DatabaseLocation);
                }

                string fileExtension = System.IO.Path.GetExtension(op.Resource.Path).ToLower();

                // True for a path such as "...\thunderbird\Profiles\x\Inbox" that has no
                // extension. The flag only matters for the non-PST parser.
                bool noExtThunderbirdFile = op.Resource.Path.ToLower().Contains("thunderbird") && string.IsNullOrEmpty(fileExtension);

                if (op.Kind == OperationKind.Add || op.Kind == OperationKind.Reindex)
                { 
                    // The lowercased path is passed for add, reindex and remove alike, so all
                    // three address the same documents. Deleting first, and dropping the errors of
                    // the earlier run, keeps a reindex from leaving duplicates. A reindex commits
                    // the work before it, so that its rollback takes back this file alone.
                    if (op.Kind == OperationKind.Reindex)
                    {
                        _currentWriter.Commit();
                    }
                    LuceneHelper.DeleteMailFileFromIndex(_currentWriter, op.Resource.Path.ToLower());
                    op.Resource.Errors = null;
                    IndexResource(op.Resource, noExtThunderbirdFile);
                }
                else if (op.Kind == OperationKind.Remove)
                {
                    LuceneHelper.DeleteMailFileFromIndex(_currentWriter, op.Resource.Path.ToLower());
                    ResourceRemovedFromIndex?.Invoke(this, new ProjectManagement.ResourceRemovedEventEventArgs()
                    {
                        Project = op.Project, 
                        Resource = op.Resource
                    });
                }
            }
            finally
            {
                // Runs even when processing threw. IndexingComplete is raised for every add or
                // reindex, including failed and empty files, but never for removes.
                if (op.Kind != OperationKind.Remove)
                {
                    _mailManager_OnMailFileReadFinished(_currentOperation);    
                }
                _currentOperation = null;
                // An abort raised for this operation that no message callback consumed (a remove,
                // an empty file, or a file already read) must not stop the next one.
                _abortCurrentOperation = false;
            }
        }

        /// <summary>
        /// Flushes, commits and disposes the writer. The field is cleared only if all three
        /// succeed; otherwise the error is logged and the field keeps its old writer.
        /// </summary>
        private void FlushWriter()
        {
            try
            {
                _currentWriter.Flush(true, true);
                _currentWriter.Commit();
                _currentWriter.Dispose();
                _currentWriter = null;
            }
            catch (Exception ex)
            {
                Log.Error("This happens when project is deleted.", ex);
            }
        }

        /// <summary>
        /// An empty file is marked indexed by IsEmptyFile and is not read; it is counted as an
        /// indexed file with no messages. A file whose reading was aborted is not counted.
        /// </summary>
        private void IndexResource(FileResource pres, bool noExtThunderbirdFile)
        {
            if (!IsEmptyFile(pres))
            {
                pres.IndexingStartTime = DateTime.Now;
                pres.Status = IndexingStatus.IndexingInProgress;
                pres.Project.ProjectStatus.IndexingInProgress = true;

                if (pres.Parent is DirectoryResource)
                {
                    setIndexingInProgressRecursively(pres, true);
                }

                string errorMsg = null;
                
                var folders = new List<Folder>();
                bool success = false; 
                bool aborted = false;

                try
                {
                    // Only ".pst" files go to the newer parser; every other extension, and files
                    // with none, go to the other parser. The folder list is filled by reference
                    // and is converted into the resource's folder tree only when parsing succeeds.
                    if (Path.GetExtension(pres.Path).ToLower() == ".pst")
                    {
                        success = _mailManagerNewParser.MailItemsFromFile(pres.Path, ref errorMsg, ref folders);
                    }
                    else
                    {
                        success = _mailManager.MailItemsFromFileNew(pres.Path, ref errorMsg, ref folders, noExtThunderbirdFile);
                    }
                    // Only a message callback that consumed an abort has asked for a rollback so far.
                    aborted = _rollingBack;
                    
                    if (success)
                    {
                        var mfolders = new List<MailFolder>();
                        MailFolder.FromEnMailFolders(folders, ref mfolders, null, pres.Project, pres);
                        pres.MailFolders = mfolders;
                    }
                }
                catch (Exception ex)
                {
                    // Besides recording the failure, the exception turns on a rollback, so this
                    // file's changes are taken back once it ends.
                    Log.Fatal("Error indexing resource.", ex);
                    success = false;
                    errorMsg = ex.Message;
                    _rollingBack = true;
                }

                if (success)
                {
                    // If the parser never reported a total (TotalItems stays 0) but messages were
                    // seen, the last item number becomes the total. For example, 0 and 57 gives
                    // 57.
                    if (pres.TotalItems == 0 && pres.IndexingItemNumber > 0)
                    {
                      pres.TotalItems = pres.IndexingItemNumber;  
                    }
                    pres.IndexingEndTime = DateTime.Now;
                }

                if (aborted)
                {
                    // An aborted file is neither indexed nor in error: a removed one has left its
                    // project, and one stopped with the program stays in progress, which the
                    // watcher reads again.
                    setIndexingInProgressRecursively(pres, false);
                }
                else
                {
                    this.updateResAndProjectStats(pres, success, errorMsg);
                }
            }
            else
            {
                this.updateResAndProjectStats(pres, true, null);
            }
        }

        /// <summary>
        /// Updates the counters of the project and of every ancestor that is a DirectoryResource,
        /// and stops at the first parent that is not one. For example, a file in A\B with 120
        /// messages raises IndexedCount by 1 and IndexedMailCount by 120 on B, on A and on the
        /// project.
        /// </summary>
        private void updateResAndProjectStats(FileResource pres, bool success, string errMessage)
        {
            Resource r = null;

            if (!success)
            {
                pres.Project.ProjectStatus.InError++;

                r = pres.Parent;
                while (r is DirectoryResource)
                {
                    (r as DirectoryResource).DirectoryStatus.InError++;
                    r = r.Parent;
                }

                pres.Status = IndexingStatus.IndexingError;
                pres.ErrorMessage = errMessage;
            }
            else
            {
                pres.Project.ProjectStatus.IndexedCount++;
                pres.Project.ProjectStatus.IndexedMailCount += pres.TotalItems;

                r = pres.Parent;
                while (r is DirectoryResource)
                {
                    (r as DirectoryResource).DirectoryStatus.IndexedCount++;
                    (r as DirectoryResource).DirectoryStatus.IndexedMailCount += pres.TotalItems;
                    r = r.Parent;
                }

                pres.Status = IndexingStatus.Indexed;
            }

            // In-progress flags are cleared on the project and on all ancestor folders, whether
            // the file succeeded or failed.
            pres.Project.ProjectStatus.IndexingInProgress = false;
            setIndexingInProgressRecursively(pres, false);
        }

        /// <summary>
        /// Walks up the parent chain in a loop rather than by recursion, and stops at the first
        /// parent that is not a DirectoryResource.
        /// </summary>
        private void setIndexingInProgressRecursively(FileResource pres, bool inProgress)
        {
            Resource r = pres.Parent;
            while (r is DirectoryResource)
            {
                (r as DirectoryResource).DirectoryStatus.IndexingInProgress = inProgress;
                r = r.Parent;
            }
        }

        /// <summary>
        /// Resources are compared by reference. The running operation is aborted if it belongs to a
        /// listed resource or lies inside a listed folder. Only folder entries prune the queue: for
        /// each file in such a folder, the queue is rebuilt without its add and reindex operations,
        /// while remove operations are kept.
        /// </summary>
        public void CancelResourceOperations(List<Resource> ress, CancelOperationReason reason)
        {
            var current = _currentOperation;
            if (current != null && ress.Exists(x => x == current.Resource || (x.IsDirectory && (x as DirectoryResource).SubitemExists(current.Resource))))
            {
                _abortCurrentOperation = true;    
            }

            ress.ForEach(x =>
            {
                if (x is DirectoryResource)
                {
                    (x as DirectoryResource).ForEachInAllFiles(y =>
                    {
                        _operationQueue =
                            new ConcurrentQueue<Operation>(_operationQueue.Where(z => z.Resource != y || z.Kind == OperationKind.Remove).ToList());
                    });
                }
            });
        }

        /// <summary>
        /// Queued operations are matched by project Uid, and every kind is dropped, removes
        /// included. If this project's file is being indexed, that operation is only marked, and
        /// the index files are not deleted here. Otherwise, when the project is being deleted, its
        /// index files are deleted at once.
        /// </summary>
        public void CancelProjectOperations(Project proj, CancelOperationReason reason)
        {
            // Read once: the indexing thread clears the field when its operation ends.
            var current = _currentOperation;
            if (current != null && current.Project == proj)
            {
                _abortCurrentOperation = true;
            }

            var op = new CancelProjectOperation(proj, reason);

            _operationQueue = new ConcurrentQueue<Operation>(_operationQueue.Where(x => x.Project.Uid != op.Project.Uid).ToList());

            var isCurrentlyIndexingInSameProject = current != null && current.Project.Uid == op.Project.Uid;

            var isProjectDeleting = op.CancelOperationReason == CancelOperationReason.Deleting;
            
            if (isCurrentlyIndexingInSameProject)
            {
                current.Cancel = true;
                current.DeletingProject = isProjectDeleting;
            }
            else if(isProjectDeleting)
            {
                ProjectManager.Instance.DeleteProjectIndexFiles(op.Project);    
            }
        }

        /// <summary>
        /// A zero-length file is marked Indexed with zero items and counts as done. The status and
        /// end time are set here as a side effect of the check. A file deleted since it was queued
        /// is not empty here: reading it fails and records the error.
        /// </summary>
        private bool IsEmptyFile(FileResource res)
        {
            var f = new FileInfo(res.Path);
            if (f.Exists && f.Length <= 0)
            {
                res.Status = IndexingStatus.Indexed;
                res.IndexingEndTime = DateTime.Now;
                res.TotalItems = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Callback for each message read by the non-PST parser. An abort sets margs.Cancel to stop
        /// reading the file and requests a rollback. A message that cannot be read, or cannot be
        /// indexed, is recorded on the resource, and reading goes on with the next message.
        /// </summary>
        private void _mailManager_OnMailRead(
            object sender, 
            Zaltenor.Mail.Details.MailReadEventArgs margs)
        {
            if (_abortCurrentOperation)
            {
                _rollingBack = true;
                _currentOperation.Resource.Project.ProjectStatus.IndexingInProgress = false;
                margs.Cancel = true;
                _abortCurrentOperation = false;
            }
            else
            {
                if (margs.IsReadItemError)
                {
                    
                    _currentOperation.Resource.AddErrors(new List<IndexingError>()
                    {
                        new IndexingError()
                        {
                            OriginalExceptionMessage = margs.ReadItemException?.Message,
                            ErrorMessage = "Error reading message.",
                            MessageID = margs.Header?.EntryId,
                            IsMailItemReadError = true
                        }
                    });

                }
                else
                {
                    try
                    {
                        // AddDocuments contains no await, so it runs to completion synchronously.
                        // GetResult rethrows the original exception rather than an
                        // AggregateException.
                        AddDocuments(margs).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Error occurred while indexing mail item. {margs?.Header?.EntryId} / {margs?.Header?.Subject}", ex);

                        _currentOperation.Resource.AddError(new IndexingError()
                        {
                            ErrorMessage = MailIndexer.Localizer.Mail_item_indexing_error_,
                            MessageID = margs?.Header?.EntryId,
                            Subject = margs?.Header?.Subject,
                            OriginalExceptionMessage = ex.Message
                        });
                    }
                }
            }
        }

        private void _mailManagerNewParser_OnMailFileReadFinished(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Same abort, error and indexing rules as the other parser's callback. Here the message ID
        /// comes from EntryIDStr of the PST item.
        /// </summary>
        private void _mailManagerNewParser_OnMailRead(object sender, MailReadEventArgs margs)
        {
            if (_abortCurrentOperation)
            {
                _rollingBack = true;
                _currentOperation.Resource.Project.ProjectStatus.IndexingInProgress = false;
                margs.Cancel = true;
                _abortCurrentOperation = false;
            }
            else
            {
                if (margs.IsReadItemError)
                {
                    _currentOperation.Resource.AddErrors(new List<IndexingError>()
                    {
                        new IndexingError()
                        {
                            OriginalExceptionMessage = margs.ReadItemException?.Message,
                            ErrorMessage = "Error reading message.",
                            MessageID = margs.MailItem?.EntryIDStr(),
                            IsMailItemReadError = true
                        }
                    });

                }
                else
                {
                    try
                    {
                        AddDocumentsNewParser(margs).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Error occurred while indexing mail item. {margs?.MailItem?.EntryIDStr()} / {margs?.MailItem?.Subject}", ex);

                        _currentOperation.Resource.AddError(new IndexingError()
                        {
                            ErrorMessage = MailIndexer.Localizer.Mail_item_indexing_error_,
                            MessageID = margs?.MailItem?.EntryIDStr(),
                            Subject = margs?.MailItem?.Subject,
                            OriginalExceptionMessage = ex.Message
                        });
                    }
                }
            }
        }

        #region Filter document event handling

        private async System.Threading.Tasks.Task<bool> AddDocuments(Zaltenor.Mail.Details.MailReadEventArgs margs)
        {
            // This makes IndexingItemNumber a count of the messages seen so far; for example,
            // index 41 gives 42. IndexResource uses that count as the total when the parser
            // reports none.
            _currentOperation.Resource.IndexingItemNumber = margs.CurrentMailIndex + 1; //it starts from 0

            List<IndexingError> errs = null;

            // When attachments are wanted, the message and attachment documents are written in a
            // single AddDocuments call. Attachment errors are added to the resource without
            // failing the message.
            if (_currentOperation.IndexAttachments)
            {
                var messageAndAttachmentsDocs = LuceneHelper.CreateMessageAndAttsDocuments(margs.MailItem, margs.Header, _currentOperation.Resource.Path, margs.MailFolder, out errs);
                
                _currentWriter.AddDocuments(messageAndAttachmentsDocs);

                if (errs != null)
                {
                    _currentOperation.Resource.AddErrors(errs);
                }
            }
            else
            {
                var messageDocument = LuceneHelper.CreateMessageDoc(margs.MailItem, margs.Header, _currentOperation.Resource.Path, margs.MailFolder);
                _currentWriter.AddDocument(messageDocument);
            }

            return true;
        }


        private async System.Threading.Tasks.Task<bool> AddDocumentsNewParser(MailReadEventArgs margs)
        {
            // The index is stored as reported, without the +1 that AddDocuments applies.
            _currentOperation.Resource.IndexingItemNumber = margs.CurrentMailIndex;

            List<IndexingError> errs = null;

            if (_currentOperation.IndexAttachments)
            {
                var messageAndAttachmentsDocs = LuceneHelperNewParser.CreateMessageAndAttsDocuments(margs.MailItem, _currentOperation.Resource.Path, margs.MailFolder, out errs);
                
                _currentWriter.AddDocuments(messageAndAttachmentsDocs);

                if (errs != null)
                {
                    _currentOperation.Resource.AddErrors(errs);
                }
            }
            else
            {
                var messageDocument = LuceneHelperNewParser.CreateMessageDoc(margs.MailItem, _currentOperation.Resource.Path, margs.MailFolder);
                _currentWriter.AddDocument(messageDocument);
            }

            return true;
        }
        #endregion


        /// <summary>
        /// Shared by both parsers. It records the expected message count before reading starts.
        /// </summary>
        void _mailManager_OnMailFileReadBegin(object sender, long totalMails)
        {
            _currentOperation.Resource.TotalItems = totalMails;
        }

        /// <summary>
        /// Called from ProcessOperation's finally block rather than by a parser event.
        /// </summary>
        private void _mailManager_OnMailFileReadFinished(Operation operation)
        {
            IndexingComplete?.Invoke(this, operation);
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Writes the entry ID bytes as hex with the dashes removed; for example, bytes 0A FF give
        /// "0AFF".
        /// </summary>
        public static string EntryIDStr(this Independentsoft.Pst.Item item)
        {
            return BitConverter.ToString(item.EntryId).Replace("-", string.Empty);
        }
    }
}
