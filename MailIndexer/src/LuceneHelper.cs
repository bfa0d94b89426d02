/*
 * Turns parsed mail messages into Lucene documents and manages the index that holds them.
 * CreateWriter sets up per-field analysis. CreateMessageAndAttsDocuments builds one document for
 * the message and one for each attachment, converting attachment files to text through temporary
 * files. DeleteMailFileFromIndex removes what was indexed from one mail file. Every document
 * carries the lowercased source path and a type marker, and deletion keys on these. The read side
 * opens the same directory to list the most frequent subject and body terms, ranked by document
 * frequency or by total frequency, and EscapeQueryValue prepares values for query syntax.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Zaltenor.Mail;
using Zaltenor.Mail.Details;
using Zaltenor.SmartFormats;
using Zaltenor.SmartFormats.Converters.MSOffice;
using Zaltenor.Toys;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Misc;
using Lucene.Net.Search;
using Lucene.Net.Store;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.Search;
using MailIndexer.Converters;
using Field = Lucene.Net.Documents.Field;
using LuceneVersion = Lucene.Net.Util.LuceneVersion;
using Localization = MailIndexer.Localizer;
using log4net;
using MarkupConverter;

namespace MailIndexer
{
    public class LuceneHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LuceneHelper));
        /// <summary>
        /// Characters and operators that have meaning in Lucene query syntax, in the order
        /// EscapeQueryValue replaces them. The backslash must stay first: if it were escaped later,
        /// the backslashes already added for the other entries would be doubled. The space is in
        /// the list, so spaces are escaped like the rest, and so is the slash, which starts a regular
        /// expression in query syntax.
        /// </summary>
        public static string[] SpecialChars = { @"\", "+", "-", "&&", "||", "!", "(", ")", "{", "}", "[", "]", "^", "\"", "~", "*", "?", ":", " ", "/" };

        /// <summary>
        /// Opens a writer on the directory at dirPath. The four address fields are tokenized by
        /// MailAddressAnalyzer, and every other field, including subject and body, by
        /// StandardAnalyzer. Queries against these fields need the same analysis to produce
        /// matching terms.
        /// </summary>
        public static IndexWriter CreateWriter(string dirPath)
        {
            var defaultAnalyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48);
            var perFieldAnalyzer = new PerFieldAnalyzerWrapper(defaultAnalyzer,
                new Dictionary<string, Analyzer>
                {
                    {MessageIndexingFields.SENDER, new MailAddressAnalyzer()},
                    {MessageIndexingFields.RECIPIENTS, new MailAddressAnalyzer()},
                    {MessageIndexingFields.CCRECIPIENTS, new MailAddressAnalyzer()},
                    {MessageIndexingFields.BCCRECIPIENTS, new MailAddressAnalyzer()}
                }
            );
            IndexWriterConfig writerConfig = new IndexWriterConfig(LuceneVersion.LUCENE_48, perFieldAnalyzer);
            // If another writer holds the directory's lock, this writer waits up to 10000 ms
            // before opening fails. Added documents accumulate in up to 256 MB of RAM before a
            // segment is flushed.
            writerConfig.WriteLockTimeout = 10000;
            writerConfig.RAMBufferSizeMB = 256;
            return new IndexWriter(FSDirectory.Open(dirPath), writerConfig);
        }

        /// <summary>
        /// Opens a point-in-time reader on the directory. The caller owns it and must dispose it,
        /// as GetTopTermsForField and GetTopTermsForProjectDb do.
        /// </summary>
        public static IndexReader CreateReader(string dirPath)
        {
            return DirectoryReader.Open(FSDirectory.Open(dirPath));
        }

        /// <summary>
        /// The path is lowercased because every document built here stores its FILEPATH lowercased,
        /// so a path passed with different casing still matches. Like all writer deletes, this
        /// takes effect for readers only after a commit.
        /// </summary>
        public static void DeleteMailFileFromIndex(IndexWriter writer, string filePath)
        {
            var mailFileTermQuery = new TermQuery(new Term(IndexingFields.FILEPATH, filePath.ToLower()));
            writer.DeleteDocuments(mailFileTermQuery);
            //also delete attachments for that mail file if any
            var attTermQuery = new TermQuery(new Term(IndexingFields.TYPE, AttachmentIndexingFields.TYPE_ATT_VAL));
            // The second delete targets attachment documents of the same file: FILEPATH must match
            // and TYPE must be the attachment marker.
            var boolQuery = new BooleanQuery();
            boolQuery.Add(mailFileTermQuery, Occur.MUST);
            boolQuery.Add(attTermQuery, Occur.MUST);
            writer.DeleteDocuments(boolQuery);
        }

        /// <summary>
        /// Checked before each attachment conversion: when true, extensions that the OpenXML
        /// converter supports skip the factory converters.
        /// </summary>
        private static bool UseOpenXMLConverters = true;
        /// <summary>
        /// Shared converter factory, used for every attachment format that OpenXML does not handle.
        /// </summary>
        private static Factory fac = new Factory();

        /// <summary>
        /// Builds the document for the message itself. TYPE, FILEPATH and ID come from
        /// IndexingFieldsMap, and subject and body use the custom field type below. Dates are
        /// written as second-resolution strings in the yyyyMMddHHmmss layout, which sort
        /// chronologically. Each address becomes a separate value of a multi-valued field.
        /// </summary>
        public static Document CreateMessageDoc(MailItem mailItem, MailHeader header, string filePath, Folder mailFolder)
        {
            // The extension test lowercases first, so both .MHT and .mht count.
            bool MHT = (System.IO.Path.GetExtension(filePath).ToLower() == ".mht");
            var doc = new Document();
            doc.Add(IndexingFieldsMap.CreateField(IndexingFields.TYPE, MessageIndexingFields.TYPE_MSG_VAL));
            doc.Add(IndexingFieldsMap.CreateField(IndexingFields.FILEPATH, filePath.ToLower()));
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.ID, header.EntryId));

            // Subject and body are analyzed but not stored, so their text can be searched but
            // cannot be read back from the index. Term vectors with positions and offsets are kept
            // for each document in addition to the postings.
            var indexOptions = new FieldType(TextField.TYPE_NOT_STORED);
            indexOptions.IndexOptions = IndexOptions.DOCS_AND_FREQS_AND_POSITIONS_AND_OFFSETS;
            indexOptions.StoreTermVectorPositions = true;
            indexOptions.StoreTermVectors = true;

            var subjectField = new Field(MessageIndexingFields.SUBJECT, header.Subject, indexOptions);
            doc.Add(subjectField);
            // For .mht files the body is treated as HTML and reduced to text; every other file
            // uses the library's plain-text body.
            string Body = MHT ? HtmlToRtfConverter.ConvertHtmlToTxt(mailItem.Body) : mailItem.BodyAsPlainText;
            //Do NOT change BODY to STRING, as this will make the body not text analyzed.
            var bodyField = new Field(MessageIndexingFields.BODY, Body, indexOptions);
            doc.Add(bodyField);
            // The sender is indexed in the form its ToString produces and is tokenized by
            // MailAddressAnalyzer through the writer's per-field setup.
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.SENDER, header.From.ToString()));
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.SUBMITTIME, DateTools.DateToString(header.SubmitTime, DateResolution.SECOND)));
            doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.DELIVERYTIME, DateTools.DateToString(header.DeliveryTime, DateResolution.SECOND)));
            // A message without a folder gets no MAILFOLDER field, so it never matches a folder
            // query.
            if (mailFolder != null)
                doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.MAILFOLDER, mailFolder?.Path));

            // Each To, CC and BCC address is added as a separate value, so a message with three To
            // addresses gets three RECIPIENTS entries. A null list adds nothing.
            if (header.To != null)
            {
                foreach (var to in header.To.Select(x => x.ToString()).ToList())
                    doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.RECIPIENTS, to));
            }
            if (header.CC != null)
            {
                foreach (var to in header.CC.Select(x => x.ToString()).ToList())
                    doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.CCRECIPIENTS, to));
            }

            if (header.BCC != null)
            {
                foreach (var to in header.BCC.Select(x => x.ToString()).ToList())
                    doc.Add(IndexingFieldsMap.CreateField(MessageIndexingFields.BCCRECIPIENTS, to));
            }

            return doc;
        }


        /// <summary>
        /// Returns the attachment documents first and the message document last, so the list always
        /// holds at least the message. attachmentIndexingErrors stays null unless an attachment
        /// failed, and a failed attachment gets no document.
        /// </summary>
        public static List<Document> CreateMessageAndAttsDocuments(MailItem mailItem, MailHeader header, string filePath, Folder mailFolder, out List<IndexingError> attachmentIndexingErrors)
        {
            var docMessage = CreateMessageDoc(mailItem, header, filePath, mailFolder);
            List<Document> listAttDocs = GetAttachmentsDocuments(mailItem, header, filePath, out attachmentIndexingErrors);
            if (listAttDocs == null)
            {
                listAttDocs = new List<Document>();
            }

            listAttDocs.Add(docMessage);
            return listAttDocs;
        }

        /// <summary>
        /// Base list of extensions that are converted to text; the PowerPoint input formats are
        /// appended for each attachment. Entries are lowercase and have a leading dot.
        /// </summary>
        public static string[] SupportedExtensions = { ".pdf", ".txt", ".log", ".doc", ".docx", ".xls", ".xlsx", ".rtf", ".html", ".htm" };

        /// <summary>
        /// Builds one document per attachment. Each attachment is handled in its own try block: a
        /// failure is logged, recorded with the message's ID and subject, and the loop moves on. An
        /// attachment with an unsupported extension, or with no matching converter, still gets a
        /// document with file name and CID but no CONTENT. Returns null when there are no
        /// attachments or all of them failed.
        /// </summary>
        private static List<Document> GetAttachmentsDocuments(MailItem mailItem, MailHeader header, string filePath, out List<IndexingError> errors)
        {
            errors = null;
            List<Document> listOfAttDocs = null;
            for (int i = 0; i < mailItem.AttachmentCount; i++)
            {
                string attName = null;
                try
                {
                    var cid = mailItem.GetAttachmentCID(i);
                    attName = mailItem.GetAttachmentFileName(i);
                    // Each attachment gets a new temp folder, and its name is reduced to a path
                    // inside that folder before anything is written.
                    var tempFolder = TempFolder.CreateFolder();
                    var fullAttachmentTempPath = GetAttachmentTempPath(tempFolder, attName);
                    string attType = System.IO.Path.GetExtension(fullAttachmentTempPath);
                    List<string> supportedExtentions = new List<string>(SupportedExtensions);
                    foreach (string format in HelperPowerPoint.GetInFormats())
                    {
                        supportedExtentions.Add(format.StartsWith(".") ? format : "." + format);
                    }
                    // The lookup compares exactly, so an upper-case extension such as .PDF is not
                    // in the list, and that attachment is indexed without content.
                    bool convertAttachment = supportedExtentions.IndexOf(attType) >= 0;
                    string attBody = null;
                    if (convertAttachment)
                    {
                        // Only convertible attachments are written to disk, because both converter
                        // paths read from the saved file.
                        mailItem.SaveAttachment(i, fullAttachmentTempPath);
                        if (UseOpenXMLConverters && OpenXMLConverter.ExtentionsSupported(attType))
                        {
                            attBody = OpenXMLConverter.Convert(fullAttachmentTempPath);
                        }
                        else
                        {
                            // Factory converters are looked up by the extension without its dot,
                            // for example "pdf" to "txt".
                            var converter = fac.GetConverter(attType.Trim(new[] { '.' }), "txt");
                            if (converter != null)
                            {
                                var data = ConvData.CreateFromFile(fullAttachmentTempPath, "");
                                IConvData convertResult = converter.Convert(data, DateTime.Now.AddHours(1));
                                // A null result becomes an exception, and the catch below records
                                // it as this attachment's error.
                                if (convertResult != null)
                                {
                                    // The Memory flag tells whether the text came back as a stream
                                    // or as a result file. It decides both where the text is read
                                    // from and whether a result file is deleted afterwards.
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
                        header.EntryId));
                    // Blank or missing text adds no CONTENT field. Content is lowercased before
                    // indexing, and so is the file name.
                    if (!string.IsNullOrWhiteSpace(attBody))
                    {
                        attachmentDoc.Add(
                            IndexingFieldsMap.CreateField(AttachmentIndexingFields.CONTENT, attBody?.ToLower()));
                    }

                    attachmentDoc.Add(IndexingFieldsMap.CreateField(AttachmentIndexingFields.FILE_NAME,
                        attName.ToLower()));
                    attachmentDoc.Add(IndexingFieldsMap.CreateField(AttachmentIndexingFields.CID, cid));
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
                        MessageID = header.EntryId,
                        OriginalExceptionMessage = e.Message,
                        Subject = header.Subject
                    });
                    Log.Error($"Error converting attachment {attName} to text. Message ID: {header.EntryId} / Subject: {header.Subject}", e);
                }
            }

            return listOfAttDocs;
        }

        /// <summary>
        /// Builds the path the attachment is saved to. Only the last segment of attName is kept,
        /// and the result must lie inside tempFolder and be longer than it. For example,
        /// "report.pdf" in C:\Temp\x gives C:\Temp\x\report.pdf. An empty name resolves to the
        /// folder itself and ".." resolves to its parent; both throw IOException, which the caller
        /// records as an attachment error.
        /// </summary>
        private static string GetAttachmentTempPath(string tempFolder, string attName)
        {
            // The folder is normalized to exactly one trailing separator, so the prefix test
            // cannot match a sibling folder whose name merely starts the same way.
            var folder = Path.GetFullPath(tempFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(folder, Path.GetFileName(attName)));
            if (!fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == folder.Length)
                throw new IOException($"Attachment file name '{attName}' is not a valid file name.");
            return fullPath;
        }

        /// <summary>
        /// Puts a backslash before each special character, and between the two characters of
        /// &amp;&amp; and ||. Example: "a+b &amp;&amp; c" becomes "a\+b\ &amp;\&amp;\ c", first for
        /// the plus, then for the operator, then for the spaces.
        /// </summary>
        public static string EscapeQueryValue(string val)
        {
            foreach (var sc in SpecialChars)
            {
                val = val.Replace(sc, sc.Length == 1 ? @"\" + sc : string.Join<char>(@"\", sc));
            }
            return val;
        }

        /// <summary>
        /// Fetches the top numberOfTopTerms terms of one field, ranked by comparer. The term text
        /// is taken from each TermStats string with a regex: everything after "Term=" up to the
        /// first whitespace. If that string does not match, Term is empty. Freq is the document
        /// frequency when ranking with DocFreqComparer and the total term frequency for any other
        /// comparer.
        /// </summary>
        public static List<TopTermDTO> GetTopTermsForField(IndexReader reader, string field, int numberOfTopTerms, IComparer<TermStats> comparer)
        {
            var res = new List<TopTermDTO>();
            var topTerms = HighFreqTerms.GetHighFreqTerms(reader, numberOfTopTerms, field, comparer);
            var rx = new Regex(@"TermStats: Term=(?<term>[^\s]*)\s.*");
            foreach (var term in topTerms)
            {
                var match = rx.Match(term.ToString());
                res.Add(new TopTermDTO
                {
                    Term = match.Groups["term"].Value,
                    Freq = comparer is HighFreqTerms.DocFreqComparer ? term.DocFreq : term.TotalTermFreq
                });
            }

            return res;
        }

        /// <summary>
        /// Overload that opens its own reader on dbPath for a single field and disposes it
        /// afterwards.
        /// </summary>
        public static List<TopTermDTO> GetTopTermsForField(string dbPath, string field, int numberOfTopTerms, IComparer<TermStats> comparer)
        {
            List<TopTermDTO> res = null;
            using (var reader = CreateReader(dbPath))
            {
                res = GetTopTermsForField(reader, field, numberOfTopTerms, comparer);
            }
            return res;
        }


        /// <summary>
        /// Produces four lists of 120 terms each: body and subject, each ranked by document
        /// frequency and by total term frequency. All four share one reader, which is disposed at
        /// the end, also when a lookup throws.
        /// </summary>
        public static void GetTopTermsForProjectDb(Project proj, out List<TopTermDTO> bodyDFTerms, out List<TopTermDTO> subjectDfTermsList, out List<TopTermDTO> bodyTTFTerms, out List<TopTermDTO> subjectTTFTermsList)
        {
            var reader = CreateReader(proj.DatabaseLocation);
            try
            {
                bodyDFTerms = LuceneHelper.GetTopTermsForField(reader, MessageIndexingFields.BODY, 120, new HighFreqTerms.DocFreqComparer());
                subjectDfTermsList = LuceneHelper.GetTopTermsForField(reader, MessageIndexingFields.SUBJECT, 120, new HighFreqTerms.DocFreqComparer());

                bodyTTFTerms = LuceneHelper.GetTopTermsForField(reader, MessageIndexingFields.BODY, 120, new HighFreqTerms.TotalTermFreqComparer());
                subjectTTFTermsList = LuceneHelper.GetTopTermsForField(reader, MessageIndexingFields.SUBJECT, 120, new HighFreqTerms.TotalTermFreqComparer());
            }
            finally
            {
                reader.Dispose();
                reader = null;
            }
        }
    }
}
