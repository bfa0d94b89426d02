/*
 * Builds the same Lucene documents as LuceneHelper, but from PST items read with
 * Independentsoft.Pst. The message document and each attachment document share the lowercased file
 * path and the item's entry ID. CreateMessageAndAttsDocuments returns the attachment documents
 * first and the message last. Attachment bytes are converted to text in memory through the OpenXML
 * converter, the plain-text converter or a factory converter, so attachments are never written to
 * the temp folder. A failure on one attachment is logged, recorded as an IndexingError and
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Independentsoft.Pst;
using Zaltenor.Mail.Details;
using Zaltenor.SmartFormats;
using Zaltenor.SmartFormats.Converters.MSOffice;
using Zaltenor.Toys;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using MailIndexer.IndexingResource;
using MailIndexer.Converters;
using Field = Lucene.Net.Documents.Field;
using Folder = Zaltenor.Mail.Details.Folder;
using Localization = MailIndexer.Localizer;
using log4net;
using MarkupConverter;

namespace MailIndexer
{
    public class LuceneHelperNewParser
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LuceneHelperNewParser));

        private static bool UseOpenXMLConverters = true;
        private static Factory fac = new Factory();

        /// <summary>
        /// The field layout matches LuceneHelper.CreateMessageDoc, so documents from both parsers
        /// answer the same queries. Only the sources differ: the PST item's subject, body, submit
        /// and delivery times, sender and recipient list.
        /// </summary>
        public static Document CreateMessageDoc(Item mailItem, string filePath, Folder mailFolder)
        {
            bool MHT = (Path.GetExtension(filePath).ToLower() == ".mht");
            var doc = new Document();
            doc.Add(IndexingFieldsMap.CreateField(IndexingFields.TYPE, MessageIndexingFields.TYPE_MSG_VAL));
            doc.Add(IndexingFieldsMap.CreateField(IndexingFields.FILEPATH, filePath.ToLower()));
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.ID, mailItem.EntryIDStr()));

            var indexOptions = new FieldType(TextField.TYPE_NOT_STORED);
            indexOptions.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS_AND_OFFSETS;
            indexOptions.StoreTermVectorPositions = true;
            indexOptions.StoreTermVectors = true;

            // A message without a subject has a null Subject, which a field does not take.
            var subjectField = new Field(MessageIndexingFields.SUBJECT, mailItem.Subject ?? string.Empty, indexOptions);
            doc.Add(subjectField);
            // .mht files take the HTML body and reduce it to text; other files use the item's
            // plain body, or the text of its HTML body when it has no plain one (empty with neither).
            string Body = MHT ? HtmlToRtfConverter.ConvertHtmlToTxt(mailItem.BodyHtmlText) : mailItem.Body ?? HtmlToRtfConverter.ConvertHtmlToTxt(mailItem.BodyHtmlText ?? string.Empty);
            //Do NOT change BODY to STRING, as this will make the body not text analyzed.
            var bodyField = new Field(MessageIndexingFields.BODY, Body, indexOptions);
            doc.Add(bodyField);
            // The sender value is composed as the name followed by the address in angle brackets.
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.SENDER, mailItem.SenderName + " <" + mailItem.SenderEmailAddress + ">"));
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.SUBMITTIME, DateTools.DateToString(mailItem.ClientSubmitTime, DateResolution.SECOND)));
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.DELIVERYTIME, DateTools.DateToString(mailItem.MessageDeliveryTime, DateResolution.SECOND)));
            if (mailFolder != null)
                doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.MAILFOLDER, mailFolder?.Path));

            // Recipients arrive in one list, and each is routed by its type: To goes to
            // RECIPIENTS, Cc to CCRECIPIENTS and Bcc to BCCRECIPIENTS, while any other type falls
            // back to RECIPIENTS. The value is the display name and SMTP address separated by a
            // space, unlike the sender's angle-bracket form.
            if (mailItem.Recipients != null)
            {
                foreach (var to in mailItem.Recipients)
                {
                     doc.Add(IndexingFieldsMap.CreateField(to.RecipientType == RecipientType.To ? MessageIndexingFields.RECIPIENTS : 
                                                             to.RecipientType == RecipientType.Cc ? MessageIndexingFields.CCRECIPIENTS : 
                                                             to.RecipientType == RecipientType.Bcc ? MessageIndexingFields.BCCRECIPIENTS : MessageIndexingFields.RECIPIENTS, to.DisplayName + " " + to.SmtpAddress));
                }
            }

            return doc;
        }

        /// <summary>
        /// Same contract as the LuceneHelper version: attachment documents first, the message
        /// document last, and errors null when every attachment succeeded.
        /// </summary>
        public static List<Document> CreateMessageAndAttsDocuments(Item mailItem, string filePath, Folder mailFolder, out List<IndexingError> attachmentIndexingErrors)
        {
            var docMessage = CreateMessageDoc(mailItem, filePath, mailFolder);
            List<Document> listAttDocs = GetAttachmentsDocuments(mailItem, filePath, out attachmentIndexingErrors);
            if (listAttDocs == null)
            {
                listAttDocs = new List<Document>();
            }

            listAttDocs.Add(docMessage);

            return listAttDocs;
        }

        /// <summary>
        /// Base convertible extensions; the PowerPoint input formats are appended for each
        /// attachment.
        /// </summary>
        public static string[] SupportedExtensions = { ".pdf", ".txt", ".log", ".doc", ".docx", ".xls", ".xlsx", ".rtf", ".html", ".htm" };

        /// <summary>
        /// Same containment check as in LuceneHelper: only the file-name part of attName is kept,
        /// and the path must lie strictly inside the temp folder, otherwise IOException is thrown
        /// and recorded as an attachment error. The attachment bytes are never written to this
        /// path; it supplies the extension and this check.
        /// </summary>
        private static string GetAttachmentTempPath(string tempFolder, string attName)
        {
            var folder = Path.GetFullPath(tempFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(folder, Path.GetFileName(attName)));
            if (!fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == folder.Length)
                throw new IOException($"Attachment file name '{attName}' is not a valid file name.");
            return fullPath;
        }

        /// <summary>
        /// Builds one document per attachment, each inside its own try block. Returns null when the
        /// item has no attachments or all of them failed.
        /// </summary>
        private static List<Document> GetAttachmentsDocuments(Item mailItem, string filePath, out List<IndexingError> errors)
        {
            errors = null;
            List<Document> listOfAttDocs = null;
            for (int i = 0; i < mailItem.Attachments.Count; i++)
            {
                string attName = null;
                try
                {
                    Independentsoft.Pst.Attachment attach = mailItem.Attachments[i];
                    string cid = attach.ContentId?.ToString();
                    // The name falls back from file name to display name to a fixed label. The
                    // label has no extension, so such an attachment is never converted and is
                    // indexed by name only.
                    attName = attach.FileName ?? attach.DisplayName ?? "Unnamed Attachment";
                    var tempFolder = TempFolder.CreateFolder();
                    var fullAttachmentTempPath = GetAttachmentTempPath(tempFolder, attName);
                    string attType = Path.GetExtension(fullAttachmentTempPath);
                    List<string> supportedExtentions = new List<string>(SupportedExtensions);
                    foreach (string format in HelperPowerPoint.GetInFormats())
                    {
                        supportedExtentions.Add(format.StartsWith(".") ? format : "." + format);
                    }
                    // The match is exact and case-sensitive, so an upper-case extension is indexed
                    // without content.
                    bool convertAttachment = supportedExtentions.IndexOf(attType) >= 0;
                    string attBody = null;
                    if (convertAttachment)
                    {
                        // Converters are tried in a fixed order: OpenXML for the formats it
                        // supports, then the plain-text converter, then the factory. The first two
                        // receive the raw bytes directly.
                        if (UseOpenXMLConverters && OpenXMLConverter.ExtentionsSupported(attType))
                        {
                            attBody = OpenXMLConverter.Convert(attach.Data, attType);
                        }
                        else if (TextConverter.ExtentionsSupported(attType))
                        {
                            attBody = TextConverter.Convert(attach.Data);
                        }
                        else
                        {
                            // Factory converters are keyed by the lowercased extension without its
                            // dot.
                            var ext = attType.Trim(new[] { '.' }).ToLower();
                            var converter = fac.GetConverter(ext, "txt");
                            if (converter != null)
                            {
                                // The factory is fed from the attachment bytes. Its result comes
                                // back either in memory or as a file, as the Memory status flag
                                // indicates, and a result file is deleted after it is read.
                                var data = ConvData.CreateFromBytes(attach.Data);
                                IConvData convertResult = converter.Convert(data, DateTime.Now.AddHours(1));
                                // A null result becomes an exception, which the catch below
                                // records as this attachment's error.
                                if (convertResult != null)
                                {
                                    if ((convertResult.Status & ConvStatus.Memory) != 0)
                                    {
                                        using (StreamReader sr = new StreamReader(convertResult.Stream))
                                        {
                                            attBody = sr.ReadToEnd();
                                            sr.Close();
                                        }
                                    }
                                    else
                                    {
                                        using (StreamReader sr = new StreamReader(convertResult.FileName))
                                        {
                                            attBody = sr.ReadToEnd();
                                            sr.Close();
                                        }
                                    }
                                    new System.IO.FileInfo(fullAttachmentTempPath).Delete();
                                    if ((convertResult.Status & ConvStatus.Memory) == 0)
                                    {
                                        new System.IO.FileInfo(convertResult.FileName).Delete();
                                    }
                                }
                                else
                                    throw new Exception(string.Format(Localizer.Conversion_of__0__to_text_failed_,
                                        attName));
                            }
                        }
                    }
                    var attachmentDoc = new Document();
                    attachmentDoc.Add(IndexingFieldsMap.CreateField(IndexingFields.FILEPATH, filePath.ToLower()));
                    attachmentDoc.Add(IndexingFieldsMap.CreateField(IndexingFields.TYPE, AttachmentIndexingFields.TYPE_ATT_VAL));

                    attachmentDoc.Add(IndexingFieldsMap.CreateField(AttachmentIndexingFields.ENTRYID,
                        mailItem.EntryIDStr()));
                    // Blank or missing text adds no CONTENT field; content and file name are both
                    // indexed lowercased.
                    if (!string.IsNullOrWhiteSpace(attBody))
                    {
                        attachmentDoc.Add(
                            IndexingFieldsMap.CreateField(AttachmentIndexingFields.CONTENT, attBody?.ToLower()));
                    }

                    attachmentDoc.Add(IndexingFieldsMap.CreateField(AttachmentIndexingFields.FILE_NAME,
                        attName.ToLower()));
                    // CID is added only when present, so an attachment without a content ID has no
                    // CID field.
                    if (!string.IsNullOrWhiteSpace(cid))
                    {
                        attachmentDoc.Add(IndexingFieldsMap.CreateField(AttachmentIndexingFields.CID, cid));
                    }

                    if (listOfAttDocs == null)
                    {
                        listOfAttDocs = new List<Document>();
                    }

                    listOfAttDocs.Add(attachmentDoc);
                }
                catch (Exception e)
                {
                    if (errors == null)
                    {
                        errors = new List<IndexingError>();
                    }

                    errors.Add(new IndexingError
                    {
                        AttachmentName = attName,
                        ErrorMessage = Localization.Error_converting_attachment_to_text_,
                        MessageID = mailItem.EntryIDStr(),
                        OriginalExceptionMessage = e.Message,
                        Subject = mailItem.Subject
                    });
                    Log.Error($"Error converting attachment {attName} to text. Message ID: {mailItem.EntryIDStr()} / Subject: {mailItem.Subject}", e);
                }
            }

            return listOfAttDocs;
        }
    }
}
