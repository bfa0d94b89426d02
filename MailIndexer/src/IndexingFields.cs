/*
 * Defines the Lucene field names used for message and attachment documents, and a table that says,
 * for each field, whether its text is tokenized and whether its value is kept in the index.
 * CreateField looks a name up in that table and builds a TextField for analyzed entries or a
 * StringField for the rest, storing the value only when the entry says so. Every document built
 * through it therefore follows one consistent set of field rules.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using Lucene.Net.Documents;
using Lucene.Net.Search;
using Field = Lucene.Net.Documents.Field;

namespace MailIndexer
{
    /// <summary>
    /// TYPE and FILEPATH are the field names shared by both document kinds.
    /// </summary>
    public class IndexingFields
    {
        public static readonly string TYPE = "type";
        public static readonly string FILEPATH = "filepath";
    }

    public class MessageIndexingFields
    {
        public static readonly string ANY = "any";
        public static readonly string ID = "id";
        public static readonly string SUBJECT = "subject";
        public static readonly string BODY = "body";
        public static readonly string SENDER = "sender";
        public static readonly string SUBMITTIME = "submittime";
        public static readonly string DELIVERYTIME = "deliverytime";
        public static readonly string RECIPIENTS = "recipients";
        public static readonly string CCRECIPIENTS = "ccrecipients";
        public static readonly string BCCRECIPIENTS = "bccrecipients";
        public static readonly string MAILFOLDER = "mailfolder";
        /// <summary>
        /// TYPE_MSG_VAL is a value, not a field name, and has no entry in _map, so passing it to
        /// CreateField throws.
        /// </summary>
        public static readonly string TYPE_MSG_VAL = "message";
    }

    public class AttachmentIndexingFields
    {
        public static readonly string ENTRYID = "entryid";
        public static readonly string CID = "cid";
        public static readonly string CONTENT = "attachmentcontent";
        public static readonly string FILE_NAME = "attachmentfilename";
        /// <summary>
        /// Like TYPE_MSG_VAL, TYPE_ATT_VAL is a value with no entry in _map.
        /// </summary>
        public static readonly string TYPE_ATT_VAL = "attachment";
    }

    public static class IndexingFieldsMap
    {
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a name that is not in _map, such
        /// as "message".
        /// </summary>
        public static IndexingFieldProps Get(string s)
        {
            return _map[s];
        }

        /// <summary>
        /// For example, SUBJECT gives a non-stored TextField, which can be searched by word but not
        /// read back from a hit. FILEPATH gives a stored StringField, which matches only its whole
        /// exact value and is returned with the hit.
        /// </summary>
        public static Field CreateField(string name, string value)
        {
            var p = Get(name);
            if (p.Analyzed)
            {
                return new TextField(name, value, p.Stored ? Field.Store.YES : Field.Store.NO);
            }
            else
            {
                return new StringField(name, value, p.Stored ? Field.Store.YES : Field.Store.NO);    
            }
        }

        /// <summary>
        /// SUBJECT, BODY and attachment CONTENT are analyzed but not stored. Non-analyzed entries
        /// such as ID, the two times, MAILFOLDER and FILEPATH can only be matched as whole exact
        /// values.
        /// </summary>
        public static Dictionary<string, IndexingFieldProps> _map = new Dictionary<string, IndexingFieldProps>()
        {
            {MessageIndexingFields.ANY,                 new IndexingFieldProps(analyzed: true, stored: true)},
            {IndexingFields.FILEPATH,                   new IndexingFieldProps(analyzed: false, stored: true)},
            {MessageIndexingFields.ID,                  new IndexingFieldProps(analyzed: false, stored: true)},
            {MessageIndexingFields.SUBJECT,             new IndexingFieldProps(analyzed: true, stored: false)},
            {MessageIndexingFields.BODY,                new IndexingFieldProps(analyzed: true, stored: false)},
            {MessageIndexingFields.SENDER,              new IndexingFieldProps(analyzed: true, stored: true)},
            {MessageIndexingFields.SUBMITTIME,          new IndexingFieldProps(analyzed: false, stored: true)},
            {MessageIndexingFields.DELIVERYTIME,        new IndexingFieldProps(analyzed: false, stored: true)},
            {MessageIndexingFields.RECIPIENTS,          new IndexingFieldProps(analyzed: true, stored: true)},
            {MessageIndexingFields.CCRECIPIENTS,        new IndexingFieldProps(analyzed: true, stored: true)},
            {MessageIndexingFields.BCCRECIPIENTS,       new IndexingFieldProps(analyzed: true, stored: true)},
            {MessageIndexingFields.MAILFOLDER,          new IndexingFieldProps(analyzed: false, stored: true)},
            {IndexingFields.TYPE,                       new IndexingFieldProps(analyzed: false, stored: true)},
            {AttachmentIndexingFields.ENTRYID,          new IndexingFieldProps(analyzed: false, stored: true)},
            {AttachmentIndexingFields.CID,              new IndexingFieldProps(analyzed: false, stored: true)},
            {AttachmentIndexingFields.CONTENT,          new IndexingFieldProps(analyzed: true, stored: false)},
            {AttachmentIndexingFields.FILE_NAME,        new IndexingFieldProps(analyzed: false, stored: true)},
        };
    }

    public class IndexingFieldProps
    {
        public bool Analyzed { get; set; }
        public bool Stored { get; set; }

        public IndexingFieldProps(bool analyzed, bool stored)
        {
            Analyzed = analyzed;
            Stored = stored;
        }
    }

}
