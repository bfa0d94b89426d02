/*
 * Describes one found message: its entry ID, file path, sender, recipient lists and optional sent
 * and received dates.
 */
using System;
using System.Collections.Generic;

namespace MailIndexer.Search
{
    public class MailDescriptor
    {
        public string EntryID { get; set; }

        public string FilePath { get; set; }

        public string Sender { get; set; }

        public string[] Recipients { get; set; }

        public string[] CCRecipients { get; set; }

        public string[] BCCRecipients { get; set; }

        /// <summary>
        /// A null date means the value is not known.
        /// </summary>
        public DateTime? DateSent { get; set; }

        public DateTime? DateReceived { get; set; }

        public List<AttachmentDescriptor> Attachments { get; set; }

        /// <summary>
        /// The list is created on the first add, so Attachments remains null for a message with no
        /// attachments.
        /// </summary>
        public void AddAttachment(AttachmentDescriptor attachment)
        {
            if (Attachments == null)
            {
                Attachments = new List<AttachmentDescriptor>();
            }

            Attachments.Add(attachment);
        }
    }

    public class AttachmentDescriptor
    {
        
    }
}
