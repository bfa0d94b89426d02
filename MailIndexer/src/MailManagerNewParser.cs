/*
 * Reads a PST mailbox file, rebuilds its folder hierarchy as a tree of Zaltenor folder
 * objects, and raises an event for every mail message it meets. Before any item is read,
 * OnMailFileReadBegin reports the total item count of all folders. The method then walks the
 * folder list in order and attaches each folder either to the output list or to its parent, which
 * findParent finds by Id. Next it pages through that folder's items 100 at a time and raises
 * OnMailRead for each "IPM.Note" item, along with a running 1-based index and the folder that
 * holds it; a subscriber that sets Cancel stops the reading. OnMailFileReadFinished follows a
 * completed read. Subscribers to the events do all further processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using log4net;
using Independentsoft.Pst;
using Exception = System.Exception;
using Zaltenor.Mail.Details;
namespace MailIndexer
{
    public class MailManagerNewParser
    {
        // Events
        public event MailReadEventHandler OnMailRead;
        public event MailFileReadFinishedEventHandler OnMailFileReadFinished;
        public event Action<object, long> OnMailFileReadBegin;


        /// <summary>
        /// The caller supplies outFolders, and this method appends top-level folders to it. Because
        /// the list is passed by ref and is used directly, it must not be null.
        /// </summary>
        public bool MailItemsFromFile(
            string filePath,
            ref string errMessage,
            ref List<Zaltenor.Mail.Details.Folder> outFolders
            )
        {
            using (PstFile pst = new PstFile(filePath))
            {
                var folders = pst.MailboxRoot.GetFolders(true);
                if (this.OnMailFileReadBegin != null)
                    this.OnMailFileReadBegin(this, (long)folders.Sum(x => x.ItemCount));
                int currentMailIndex = 0;

                for (int i_folder = 0; i_folder < folders.Count; i_folder++)
                {
                    Zaltenor.Mail.Details.Folder mailFolder = null;

                    // A folder whose parent is the mailbox root becomes a top-level entry with no
                    // Parent.
                    if (folders[i_folder].ParentId == pst.MailboxRoot.Id)
                    {

                        mailFolder = new Zaltenor.Mail.Details.Folder()
                        {
                            Id = folders[i_folder].Id,
                            Name = folders[i_folder].DisplayName,
                            ItemCount = folders[i_folder].ItemCount,
                            Parent = null,
                            SubFolders = new List<Zaltenor.Mail.Details.Folder>()
                        };
                        outFolders.Add(mailFolder);
                    }
                    else
                    {
                        // This lookup only searches folders already added, so a parent must come
                        // before its children in the folder list. If no parent is found, parent is
                        // null and the Add below throws a NullReferenceException.
                        var parent = this.findParent(folders[i_folder], outFolders);
                        mailFolder = new Zaltenor.Mail.Details.Folder()
                        {
                            Id = folders[i_folder].Id,
                            Name = folders[i_folder].DisplayName,
                            ItemCount = folders[i_folder].ItemCount,
                            Parent = parent,
                            SubFolders = new List<Zaltenor.Mail.Details.Folder>()
                        };
                        parent.SubFolders.Add(mailFolder);
                    }

                    // Steps through items in pages that start at j. For example, a ChildrenCount
                    // of 250 gives calls that start at 0, 100 and 200.
                    for (int j = 0; j < folders[i_folder].ChildrenCount; j += 100)
                    {
                        var items = folders[i_folder].GetItems(j, j + 100);

                        for (int i = 0; i < items.Count; i++)
                        {
                            Independentsoft.Pst.Item item = items[i];

                            // Only items of class "IPM.Note" are counted and reported. All other
                            // item classes are skipped without an event.
                            if (item.MessageClass == "IPM.Note")
                            {
                                // Incremented before the event is raised, so the first message
                                // gets index 1. The count keeps running across all folders instead
                                // of restarting for each one.
                                currentMailIndex += 1;
                                if (this.OnMailRead != null)
                                {
                                    var margs = new MailReadEventArgs(item, currentMailIndex, mailFolder, false, null);
                                    this.OnMailRead(this, margs);
                                    // A subscriber that sets Cancel stops the reading, and the
                                    // method returns false.
                                    if (margs.Cancel)
                                        return false;
                                }

                            }
                        }
                    }

                }
            }
            if (this.OnMailFileReadFinished != null)
                this.OnMailFileReadFinished(this, EventArgs.Empty);
            return true;
        }
        /// <summary>
        /// Runs a depth-first search over the tree built so far and returns the first folder whose
        /// Id equals folder.ParentId. It returns null when no node in the tree matches.
        /// </summary>
        private Zaltenor.Mail.Details.Folder findParent(Independentsoft.Pst.Folder folder, List<Zaltenor.Mail.Details.Folder> folders)
        {
            foreach (var f in folders)
            {
                if (f.Id == folder.ParentId)
                {
                    return f;
                }
                else
                {
                    var x = findParent(folder, f.SubFolders);
                    if (x != null)
                        return x;
                }
            }
            return null;
        }
    }
}
