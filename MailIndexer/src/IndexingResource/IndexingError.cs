/*
 * Records one failure met while indexing a file's content, with fields for the message ID, subject
 * and attachment name, a display message and the underlying exception's message.
 */
using System;
using System.Runtime.Serialization;

namespace MailIndexer.IndexingResource
{
    [DataContract(IsReference = true)]
    [Serializable]
    public class IndexingError
    {
        [DataMember]
        public string MessageID { get; set; }

        [DataMember]
        public string AttachmentName { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string OriginalExceptionMessage { get; set; }

        [DataMember]
        public bool IsMailItemReadError { get; set; }
    }
}
