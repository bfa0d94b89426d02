/*
 * Reads every message in a mailbox container or in a single message file and reports each one
 * through events. OnMailFileReadBegin gets the expected total, OnMailRead fires once per message,
 * and OnMailFileReadFinished fires after a completed read. For containers, MailItemsFromFileNew
 * opens a MailReader and AllMailsFromContainerNew walks it depth-first. The walk builds a Folder
 * tree through the ref list and carries one running message index across all folders. A handler
 * can stop the walk by setting Cancel on the event arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Zaltenor.Toys;
using log4net;

namespace Zaltenor.Mail.Details
{
	public class MailManagerEx : MailManager
	{
		public MailManagerEx() : base("MM/dd/yyyy hh:mm:ss tt")
		{
			
		}

		public delegate void MailReadEventHandler(object sender, MailReadEventArgs margs);
		public event MailReadEventHandler OnMailRead;

		public delegate void MailFileReadFinishedEventHandler(object sender, EventArgs args);

		public event MailFileReadFinishedEventHandler OnMailFileReadFinished;

		/// <summary>
		/// Receives the total before any OnMailRead call: the reader's Count for containers, or 1
		/// for a single message file.
		/// </summary>
		public event Action<object, long> OnMailFileReadBegin;

		/// <summary>
		/// Returns false in three cases: no reader could be made (errMessage is then filled by
		/// ReaderForPathEx), the single file's header did not load, or a handler cancelled.
		/// noExtMbox sends files whose extension is not PST, OST or MBOX down the container path.
		/// Exceptions from opening or walking the reader propagate after the reader is closed.
		/// OnMailFileReadFinished is not raised on the early returns or on an exception.
		/// </summary>
		public bool MailItemsFromFileNew(string fileName, ref string errMessage, ref List<Folder> folders, bool noExtMbox)
		{
			bool result = true;
			long totalCount = 0;
			MailFileFormat format = Helper.GetFileTypeByExtension(fileName);
			if (format == MailFileFormat.PST || format == MailFileFormat.OST || format == MailFileFormat.MBOX || noExtMbox)
			{
				MailReader reader = null;
				try
				{		// Create appropriate reader and open container
					// The reader is built with this class's own dateFormat field, declared at the
					// bottom, which hides the base member.
					result = MailReader.ReaderForPathEx(fileName, false, dateFormat, out reader, ref errMessage);
					if (!result)
						return result;

					MailContainerPath path = new MailContainerPath(fileName, "\\", true);
					reader.Open(path);                                    
					totalCount = reader.Count;
					if (this.OnMailFileReadBegin != null)
						this.OnMailFileReadBegin(this, totalCount);

					// Reading 
					int currentMailIndex = 0;
					bool cancel = false;
					// The index starts at 0, so the first message reported has CurrentMailIndex 0.
					AllMailsFromContainerNew(reader, true, ref currentMailIndex, ref folders, null, ref cancel);
					result = !cancel;
				}
				finally
				{
					// Runs on success, on cancel and on exceptions; reader stays null only when
					// ReaderForPathEx gave none.
					if (reader != null) reader.Close();
				}
			}
			else
			{
				totalCount = 1;
				if (this.OnMailFileReadBegin != null)
					this.OnMailFileReadBegin(this, totalCount);

				// Single-file path: a failure in LoadMailUnsafe is caught and handed to the
				// handler with a null MailItem instead of failing the call. Cancel is not checked
				// here.
				MailHeader header = LoadMailHeader(fileName);
				if (header == null)
				{
					errMessage = "Error loading mail header.";
					result = false;
					return result;
				}

                bool isReadItemError = false;
                Exception readItemException = null;
                
                MailItem mi = null;
			    try
			    {
			        mi = this.LoadMailUnsafe(header);
			    }
			    catch (Exception ex)
			    {
			        isReadItemError = true;
			        readItemException = ex;
			    }

				if (this.OnMailRead != null)
				{
                    // Index 0 and a null folder, since a single file has no folder tree.
                    MailReadEventArgs margs = new MailReadEventArgs(mi, header, 0, null, isReadItemError, readItemException);    
					this.OnMailRead(this, margs);
				}
				// As in a container, the item is disposed as soon as the handler returns.
				if (mi != null)
					mi.Dispose();
			}
			if (this.OnMailFileReadFinished != null)
				this.OnMailFileReadFinished(this, new EventArgs());
            
		    return result;
		}
        
		/// <summary>
		/// With recursive true, it first reads the current folder's own messages. Then, for each
		/// subfolder, it switches into it, recurses with a new Folder and child list, attaches that
		/// Folder to pFolders only after its whole subtree is read, and switches back. Messages in
		/// the top folder have a null parent and add to no ItemCount. With recursive false, it
		/// reads only the current folder.
		/// </summary>
		private void AllMailsFromContainerNew(MailReader reader, bool recursive, ref int currentMailIndex, ref List<Folder> pFolders, Folder parent, ref bool cancel)
		{
			if (recursive)
			{
				// Saved because ChangeFolder moves the shared reader, and each subfolder visit
				// must return here before the next sibling.
				string currentFolder = reader.CurrentFolder;
				AllMailsFromContainerNew(reader, false, ref currentMailIndex, ref pFolders, parent, ref cancel);
				if (cancel)
					return;

				string[] subfolders = new string[0];
				if (reader.HasSubfolders())
					subfolders = reader.GetFolders();
				foreach (string folder in subfolders)
				{
					reader.ChangeFolder(folder);
					List<Folder> sf = new List<Folder>();
					Folder f = new Folder(){ Name = folder, SubFolders = sf, Parent = parent};
					AllMailsFromContainerNew(reader, recursive, ref currentMailIndex, ref sf, f, ref cancel);
					if (cancel)
						return;

					// The list is created lazily, so a caller that passes null gets null back when
					// no subfolder exists.
					if (pFolders == null)
						pFolders = new List<Folder>();
                    pFolders.Add(f);
					reader.ChangeFolder(currentFolder);
				}
			}
			else
			{
				MailHeader header = null;
				// Reset makes ReadNextHeader start again from the first header of the current
				// folder.
				reader.Reset();				
				header = reader.ReadNextHeader();
				while (header != null)
				{
				    MailItem mi = null;
                    bool isReadItemError = false;
				    Exception readItemException = null;
				    try
				    {
				        // A failed item is logged and reported with its exception; the loop goes
				        // on to the next header.
				        mi = reader.ReadItem(header.EntryId);
				    }
				    catch (Exception ex)
				    {
				        Log.Error("Error reading mail item.", ex);
				        isReadItemError = true;
				        readItemException = ex;
				    }
                    					
					if (this.OnMailRead != null)
					{
					    MailReadEventArgs margs = new MailReadEventArgs(mi, header, currentMailIndex, parent, isReadItemError, readItemException);			
						this.OnMailRead(this, margs);
						if (margs.Cancel)
						{
							cancel = true;
							return;
						}
					}
					// Counts bubble up the tree: a message in \Inbox\Work adds 1 to Work and 1 to
					// Inbox, so a folder's ItemCount includes all its descendants.
					if (parent != null)
					{
						Folder f = parent;
						f.ItemCount++;
						while (f.Parent != null)
						{
							f = f.Parent;
							f.ItemCount++;
						}
					}
					currentMailIndex++;
                    // The item is disposed as soon as the handler returns, so handlers must take
                    // what they need from MailItem during the call.
                    if(mi != null)
                        mi.Dispose();
					header = reader.ReadNextHeader();
				}
			}
		}
        
		private static readonly ILog Log = LogManager.GetLogger(typeof(MailManagerEx));	

		private new string dateFormat = "MM/dd/yyyy hh:mm:ss tt";
	}

    public class Folder
    {
        /// <summary>
        /// The walk above sets neither Id nor ParentId.
        /// </summary>
        public long Id { get; set; }
        public long ParentId { get; set; }
		public string Name { get; set; }
		public List<Folder> SubFolders { get; set; }       
		public Folder Parent { get; set; }
        public int ItemCount { get; set; }

        public string Path
        {
            get { return getFolderPath(); }
        }

        /// <summary>
        /// Prepends each ancestor's name with a backslash while climbing Parent links. For example,
        /// Name "Work" whose parent "Inbox" has no parent gives "\Inbox\Work".
        /// </summary>
        private string getFolderPath()
        {
            var sb = new StringBuilder();
            sb.Insert(0, string.Format("\\{0}", Name));
            var f = this;
            while (f.Parent != null)
            {
                f = f.Parent;
                sb.Insert(0, string.Format("\\{0}", f.Name));
            }
            return sb.ToString();
        }
    }

    public class MailReadEventArgs : EventArgs
    {
        public MailReadEventArgs(MailItem mailItem, MailHeader header, long currentMailIndex, Folder mailFolder, bool isReadItemError, Exception readItemException)
        {
            IsReadItemError = isReadItemError;
            ReadItemException = readItemException;
            MailFolder = mailFolder;
			MailItem = mailItem;
			Header = header;
			CurrentMailIndex = currentMailIndex;
		}

        /// <summary>
        /// Set to true by an OnMailRead handler to stop the container walk; MailItemsFromFileNew
        /// then returns false.
        /// </summary>
        public bool Cancel { get; set; }
        public Folder MailFolder { get; set; }
        public MailItem MailItem { get; set; }
        public MailHeader Header { get; set; }
        /// <summary>
        /// A zero-based position counted across all folders of the container, not per folder.
        /// </summary>
        public long CurrentMailIndex { get; set; }
        public bool IsReadItemError { get; set; }
        public Exception ReadItemException { get; set; }
	}
}
