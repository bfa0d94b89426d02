/*
 * Carries one mail item read from a PST file to OnMailRead subscribers, together with the folder
 * that holds it and its running position. The object can also report that reading the item failed,
 * by setting the error flag and the exception. All values come from the constructor, and every
 * property can still be changed afterwards.
 */
using System;

using Independentsoft.Pst;
using Zaltenor.Mail.Details;

namespace MailIndexer
{
    public class MailReadEventArgs : EventArgs
    {
        public bool Cancel
        {
            get;
            set;
        }

        public Zaltenor.Mail.Details.Folder MailFolder
        {
            get;
            set;
        }

        public Independentsoft.Pst.Item MailItem
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at 1 and counts only reported messages across the whole file.
        /// </summary>
        public long CurrentMailIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Set together with ReadItemException. The flag is true when the exception describes a
        /// failed read of this item.
        /// </summary>
        public bool IsReadItemError
        {
            get;
            set;
        }

        public Exception ReadItemException
        {
            get;
            set;
        }

        public MailReadEventArgs(Independentsoft.Pst.Item mailItem, long currentMailIndex, Zaltenor.Mail.Details.Folder mailFolder,
            bool isReadItemError, Exception readItemException)
        {
            this.IsReadItemError = isReadItemError;
            this.ReadItemException = readItemException;
            this.MailFolder = mailFolder;
            this.MailItem = mailItem;
            this.CurrentMailIndex = currentMailIndex;
        }
    }
}
