/*
 * Builds one Lucene query per search and runs it against the index opened from the subject's
 * DbPath. Query joins a scope query from CreateConstantQuery with the query that CreateQueryRec
 * builds from the group tree; both must match. CreateQueryRec walks each group's entries left to
 * right and hands each to processClause or processGroup. Those two share the running operator and
 * two partial BooleanQuery objects by ref, so they must see the entries in order.
 * BuildIndividualQuery turns one clause into a leaf query and records attachment joins in instance
 * fields, which Query reads afterwards to pick the collection path; calls on one instance
 * therefore must not overlap.
 */
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Support;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Search.Spans;
using Lucene.Net.Analysis;
using Lucene.Net.Util;
using Lucene.Net.Join;
using Lucene.Net.Search.Grouping;
using MailIndexer.UI;
using MailIndexer.IndexingResource;

namespace MailIndexer.Search
{
    public class SearcherEx
    {
        /// <summary>
        /// Used as the top-N for both result paths: parent groups and children per group in the
        /// join path, and hits in the sorted path.
        /// </summary>
        public int MaxMailsToReturn { get; set; }

        public event EventHandler<LuceneQueryReadyEventArgs> LuceneQueryReady;

        /// <summary>
        /// Collects every block-join wrapper made during the current Query call; only the first is
        /// later passed to GetTopGroups.
        /// </summary>
        private List<ToParentBlockJoinQuery> _childJoinQueries;
        /// <summary>
        /// Set by BuildIndividualQuery when any clause targets an attachment field; it chooses the
        /// join collector over the sorted search.
        /// </summary>
        private bool _containsAttachmentClause;

        /// <summary>
        /// Results come back in relevance order when an attachment clause is present, and sorted by
        /// file path otherwise.
        /// </summary>
        public List<MailDescriptor> Query(SearchSubject searchSubject, MailFolder mailFolder, UI.Group rootGroup, bool includeMailFolderSubfolders)
        {
            // Reset first because BuildIndividualQuery only ever appends to or sets these while
            // the tree is built below.
            _childJoinQueries = new List<ToParentBlockJoinQuery>();
            _containsAttachmentClause = false;

            // The reader stays open until all result documents are loaded and is disposed before
            // returning, or when building the query or searching throws.
            IndexReader indexReader = LuceneHelper.CreateReader(searchSubject.DbPath);
            IndexSearcher indexSearcher = new IndexSearcher(indexReader);
            try
            {
                BooleanQuery finalQuery = new BooleanQuery();
                BooleanQuery constantQuery = CreateConstantQuery(searchSubject, mailFolder, includeMailFolderSubfolders);

                // The scope query is empty when there is neither a ResPath nor a mail folder, and it
                // is only added when it holds clauses, so an unscoped search is not tied to an empty
                // query.
                if (constantQuery != null && constantQuery.Clauses != null && constantQuery.Clauses.Count > 0)
                {
                    finalQuery.Add(constantQuery, Occur.MUST);
                }
            
                finalQuery.Add(CreateQueryRec(rootGroup), Occur.MUST);
                LuceneQueryReady?.Invoke(this, new LuceneQueryReadyEventArgs { Query = finalQuery.ToString() });

                List<MailDescriptor> mailDescriptors = new List<MailDescriptor>();

                // This flag is known only after CreateQueryRec has run, which is why the tree is built
                // before the path is chosen.
                if (_containsAttachmentClause)
                {
                    // Collects up to MaxMailsToReturn parent messages by relevance, tracking scores
                    // and the max score.
                    var parentCollector = new ToParentBlockJoinCollector(Sort.RELEVANCE, MaxMailsToReturn, true, true);
                    indexSearcher.Search(finalQuery, parentCollector);

                    // Groups hits by the first join query; the arguments are group offset 0, up to
                    // MaxMailsToReturn children per group, child offset 0, and fill sort fields.
                    ITopGroups<int> parentJoinResults = parentCollector.GetTopGroups(_childJoinQueries[0], null, 0, MaxMailsToReturn, 0, true);

                    if (parentJoinResults != null)
                    {
                        foreach (IGroupDocs<int> groupResults in parentJoinResults.Groups)
                        {
                            // GroupValue is the parent's document id, so the descriptor is read from
                            // the message and not from the matching attachment.
                            Document doc = indexSearcher.Doc(groupResults.GroupValue);
                            string submitTimeString = doc.Get(MessageIndexingFields.SUBMITTIME);
                            string deliveryTimeString = doc.Get(MessageIndexingFields.DELIVERYTIME);

                            // Dates are stored as DateTools strings; a missing field yields a null
                            // DateTime rather than a parse error.
                            MailDescriptor mailDescriptor = new MailDescriptor()
                            {
                                EntryID = doc.Get(MessageIndexingFields.ID),
                                FilePath = doc.Get(IndexingFields.FILEPATH),
                                DateSent = (submitTimeString != null) ? DateTools.StringToDate(submitTimeString) : (DateTime?)null,
                                DateReceived =  (deliveryTimeString != null) ? DateTools.StringToDate(deliveryTimeString) : (DateTime?)null,
                                Recipients = doc.GetValues(MessageIndexingFields.RECIPIENTS),
                                Sender = doc.Get(MessageIndexingFields.SENDER),
                                CCRecipients = doc.GetValues(MessageIndexingFields.CCRECIPIENTS),
                                BCCRecipients = doc.GetValues(MessageIndexingFields.BCCRECIPIENTS)
                            };

                            mailDescriptors.Add(mailDescriptor);
                        }
                    }
                }
                else
                {
                    // Sorts by the FILEPATH string and asks for scores and the max score; only this
                    // path is sorted by path.
                    foreach (ScoreDoc hit in indexSearcher.Search(finalQuery, null, MaxMailsToReturn, new Sort(new SortField(IndexingFields.FILEPATH, SortFieldType.STRING)), true, true).ScoreDocs)
                    {
                        // Loads only the stored fields the descriptor needs, which avoids reading
                        // large body fields.
                        Document doc = indexSearcher.Doc(hit.Doc, new HashSet<string> { MessageIndexingFields.ID, IndexingFields.FILEPATH, MessageIndexingFields.SUBMITTIME, MessageIndexingFields.DELIVERYTIME, MessageIndexingFields.RECIPIENTS, MessageIndexingFields.SENDER, MessageIndexingFields.CCRECIPIENTS, MessageIndexingFields.BCCRECIPIENTS });
                        string submitTimeString = doc.Get(MessageIndexingFields.SUBMITTIME);
                        string deliveryTimeString = doc.Get(MessageIndexingFields.DELIVERYTIME);

                        MailDescriptor mailDescriptor = new MailDescriptor()
                        {
                            EntryID = doc.Get(MessageIndexingFields.ID),
                            FilePath = doc.Get(IndexingFields.FILEPATH),
                            DateSent = (submitTimeString != null) ? DateTools.StringToDate(submitTimeString) : (DateTime?)null,
                            DateReceived = (deliveryTimeString != null) ? DateTools.StringToDate(deliveryTimeString) : (DateTime?)null,
                            Recipients = doc.GetValues(MessageIndexingFields.RECIPIENTS),
                            Sender = doc.Get(MessageIndexingFields.SENDER),
                            CCRecipients = doc.GetValues(MessageIndexingFields.CCRECIPIENTS),
                            BCCRecipients = doc.GetValues(MessageIndexingFields.BCCRECIPIENTS)
                        };

                        mailDescriptors.Add(mailDescriptor);
                    }
                }

                return mailDescriptors;
            }
            finally
            {
                indexReader.Dispose();
                indexReader = null;
            }
        }

        /// <summary>
        /// An entry's own operator decides how the next entry is joined. With A(NONE), B(AND_NOT),
        /// C(NONE), everything stays in subgroupQuery as +A +B -C. With A(OR), B(NONE), C(NONE),
        /// the result is (+A) OR (+B +C). Here A goes into groupQuery as a SHOULD subgroup and B
        /// starts a new subgroup that C joins.
        /// </summary>
        private Query CreateQueryRec(UI.Group group)
        {
            BooleanQuery groupQuery = new BooleanQuery();
            BooleanQuery subgroupQuery = new BooleanQuery();
            LogicalOperator lastOperator = LogicalOperator.NONE;

            foreach (var expressionEntry in group.GroupsAndClauses)
            {
                if (expressionEntry is Clause)
                {
                    processClause(group, expressionEntry as Clause, ref lastOperator, ref groupQuery, ref subgroupQuery);
                }
                else
                {
                    UI.Group subgroup = expressionEntry as UI.Group;
                    
                    // A group with no entries (all of its rows removed) is left out, as it would
                    // otherwise be an empty query that matches nothing.
                    if (subgroup.GroupsAndClauses != null && subgroup.GroupsAndClauses.Count > 0)
                        processGroup(group, subgroup, ref lastOperator, ref groupQuery, ref subgroupQuery);
                }
            }

            // When OR branches exist, any pending AND chain becomes one more SHOULD branch. With
            // no OR at all, the AND chain is returned on its own; an empty group returns an empty
            // BooleanQuery.
            if (groupQuery.Count() > 0)
            {
                if (subgroupQuery != null && subgroupQuery.Count() > 0)
                    groupQuery.Add(subgroupQuery, Occur.SHOULD);
            }
            else
                groupQuery = subgroupQuery;

            return groupQuery;
        }

        /// <summary>
        /// NONE (or AND, kept as NONE) and AND_NOT behave as "and with the next entry" and "and not
        /// the next entry"; any other operator is handled as OR. The operator stored at the end is
        /// applied when the next entry arrives.
        /// </summary>
        private void processClause(UI.Group group, Clause clause, ref LogicalOperator lastOperator, ref BooleanQuery groupQuery, ref BooleanQuery subgroupQuery)
        {
            bool lastInGrp = group.GroupsAndClauses.Count - 1 == group.GroupsAndClauses.IndexOf(clause);

            if ((clause.LogicalOperator == LogicalOperator.NONE || clause.LogicalOperator == LogicalOperator.AND || clause.LogicalOperator == LogicalOperator.AND_NOT))
            {
                // The previous operator chains this clause into the current AND group, negated
                // when the previous entry was AND_NOT.
                if (lastOperator == LogicalOperator.NONE || lastOperator == LogicalOperator.AND_NOT)
                    subgroupQuery.Add(new BooleanClause(BuildIndividualQuery(clause), lastOperator == LogicalOperator.NONE ? Occur.MUST : Occur.MUST_NOT));
                else if (lastInGrp)
                    groupQuery.Add(new BooleanClause(BuildIndividualQuery(clause), Occur.SHOULD));
                else
                {
                    // After an OR, subgroupQuery was set to null, so a fresh AND group is started
                    // for this clause and the entries that follow.
                    subgroupQuery = new BooleanQuery();
                    subgroupQuery.Add(new BooleanClause(BuildIndividualQuery(clause), Occur.MUST));
                }
            }
            else
            {
                if (lastOperator == LogicalOperator.NONE || lastOperator == LogicalOperator.AND_NOT)
                {
                    // This clause closes the current AND chain; the whole chain becomes one SHOULD
                    // branch and subgroupQuery is cleared for the next chain.
                    subgroupQuery.Add(new BooleanClause(BuildIndividualQuery(clause), lastOperator == LogicalOperator.NONE ? Occur.MUST : Occur.MUST_NOT));
                    groupQuery.Add(new BooleanClause(subgroupQuery, Occur.SHOULD));
                    subgroupQuery = null;
                }
                else
                    groupQuery.Add(new BooleanClause(BuildIndividualQuery(clause), Occur.SHOULD));
            }

            lastOperator = clause.LogicalOperator == LogicalOperator.AND ? LogicalOperator.NONE : clause.LogicalOperator;
        }

        /// <summary>
        /// Mirrors processClause's case logic, but the operand is the subgroup's recursively built
        /// query, so nested groups follow the same left-to-right operator rules.
        /// </summary>
        private void processGroup(UI.Group group, UI.Group subgroup, ref LogicalOperator lastOperator, ref BooleanQuery groupQuery, ref BooleanQuery subgroupQuery)
        {
            bool lastInGrp = group.GroupsAndClauses.Count - 1 == group.GroupsAndClauses.IndexOf(subgroup);

            if ((subgroup.LogicalOperator == LogicalOperator.NONE || subgroup.LogicalOperator == LogicalOperator.AND || subgroup.LogicalOperator == LogicalOperator.AND_NOT))
            {
                if (lastOperator == LogicalOperator.NONE || lastOperator == LogicalOperator.AND_NOT)
                    subgroupQuery.Add(new BooleanClause(CreateQueryRec(subgroup), lastOperator == LogicalOperator.NONE ? Occur.MUST : Occur.MUST_NOT));
                else if (lastInGrp)
                    groupQuery.Add(new BooleanClause(CreateQueryRec(subgroup), Occur.SHOULD));
                else
                {
                    subgroupQuery = new BooleanQuery();
                    subgroupQuery.Add(new BooleanClause(CreateQueryRec(subgroup), Occur.MUST));
                }
            }
            else
            {
                if (lastOperator == LogicalOperator.NONE || lastOperator == LogicalOperator.AND_NOT)
                {
                    subgroupQuery.Add(new BooleanClause(CreateQueryRec(subgroup), lastOperator == LogicalOperator.NONE ? Occur.MUST : Occur.MUST_NOT));
                    groupQuery.Add(new BooleanClause(subgroupQuery, Occur.SHOULD));
                    subgroupQuery = null;
                }
                else
                    groupQuery.Add(new BooleanClause(CreateQueryRec(subgroup), Occur.SHOULD));
            }

            lastOperator = subgroup.LogicalOperator == LogicalOperator.AND ? LogicalOperator.NONE : subgroup.LogicalOperator;
        }

        /// <summary>
        /// Field values other than the date and range bounds are lowercased to match lowercased
        /// indexed terms. Attachment-field clauses are returned wrapped in a block join instead of
        /// as plain queries.
        /// </summary>
        private Query BuildIndividualQuery(Clause clause)
        {
            Query query = null;

            if (clause.ComparisonOperator == ComparisonOperator.EQ)
            {
                if (clause.Field == MessageIndexingFields.DELIVERYTIME || clause.Field == MessageIndexingFields.SUBMITTIME)
                {
                    bool timeGiven;
                    DateTime? parsedDateTime;

                    // Unparsable date text aborts the whole search with an ArgumentException
                    // naming the field and value.
                    if (!Utils.ParseDateTimeWithTimeDifferentiation(clause.Value, out timeGiven, out parsedDateTime))
                        throw new ArgumentException(String.Format("Date time string is not parsable. Param name: {0}, String: {1}", clause.Field, clause.Value));

                    // When the value gives a time, the clause matches the exact second-resolution
                    // term. A date alone matches an inclusive range from its midnight to one
                    // second short of a day later, 00:00:00 through 23:59:59.
                    if (timeGiven)
                    {
                        string from = DateTools.DateToString(parsedDateTime.Value, DateResolution.SECOND);
                        query = new TermQuery(new Term(clause.Field, from));
                    }
                    else
                    {
                        string from = DateTools.DateToString(parsedDateTime.Value, DateResolution.SECOND);
                        string to = DateTools.DateToString(parsedDateTime.Value.AddDays(1).AddSeconds(-1), DateResolution.SECOND);
                        query = TermRangeQuery.NewStringRange(clause.Field, from, to, true, true);
                    }
                }
                else if (clause.Field != AttachmentIndexingFields.FILE_NAME && clause.Value.IndexOfAny(new char[] { ' ', '@', '.', '<', '>' }) >= 1)
                {
                    var words = clause.Value.ToLower().Split(new char[] { ' ', '@', '.', '<', '>' }, StringSplitOptions.RemoveEmptyEntries);

                    PhraseQuery pq = new PhraseQuery();

                    foreach (string word in words)
                    {
                        pq.Add(new Term(clause.Field, word));
                    }

                    query = pq;
                }
                else
                    query = new TermQuery(new Term(clause.Field, clause.Value.ToLower()));
            }
            else if (clause.ComparisonOperator == ComparisonOperator.SW)
            {
                // Starts-with becomes a trailing wildcard; "Inv" becomes "inv*", and a value that
                // already ends in '*' is only lowercased.
                query = new WildcardQuery(new Term(clause.Field, clause.Value.EndsWith("*") ? clause.Value.ToLower() : (clause.Value + "*").ToLower()));
            }
            else if (clause.ComparisonOperator == ComparisonOperator.REG_EXP)
            {
                query = new RegexpQuery(new Term(clause.Field, clause.Value.ToLower()));
            }
            else if (clause.ComparisonOperator == ComparisonOperator.GT)
            {
                string minValue = null;

                if (clause.Field == MessageIndexingFields.DELIVERYTIME || clause.Field == MessageIndexingFields.SUBMITTIME)
                {
                    minValue = DateTools.DateToString(DateTime.Parse(clause.Value), DateResolution.DAY);
                }
                else
                    minValue = clause.Value;

                query = TermRangeQuery.NewStringRange(clause.Field, minValue, null, true, false);
            }
            else if (clause.ComparisonOperator == ComparisonOperator.LT)
            {
                string maxValue = null;

                if (clause.Field == MessageIndexingFields.DELIVERYTIME || clause.Field == MessageIndexingFields.SUBMITTIME)
                {
                    maxValue = DateTools.DateToString(DateTime.Parse(clause.Value), DateResolution.DAY);
                }
                else
                    maxValue = clause.Value;

                query = TermRangeQuery.NewStringRange(clause.Field, null, maxValue, false, true);
            }

            // Attachment documents are matched as children, and the message-type filter marks
            // which documents are parents. Lucene block joins require each child to be indexed
            // just before its parent in the same block. ScoreMode.Avg gives the parent the average
            // of its matching children's scores.
            if (clause.Field == AttachmentIndexingFields.FILE_NAME || clause.Field == AttachmentIndexingFields.CONTENT)
            {
                _containsAttachmentClause = true;

                var msgTypeFilter = new FixedBitSetCachingWrapperFilter(new QueryWrapperFilter(new TermQuery(new Term(IndexingFields.TYPE, MessageIndexingFields.TYPE_MSG_VAL))));
                var childJoinQuery = new ToParentBlockJoinQuery(query, msgTypeFilter, ScoreMode.Avg);
                _childJoinQueries.Add(childJoinQuery);
                return childJoinQuery;
            }

            return query;
        }  

        /// <summary>
        /// Returns an empty BooleanQuery when neither a ResPath nor a mail folder is given.
        /// </summary>
        protected static BooleanQuery CreateConstantQuery(SearchSubject searchSubject, MailFolder mailFolder, bool includeMailFolderSubfolders)
        {
            BooleanQuery booleanQuery = new BooleanQuery();

            if (searchSubject.ResPath != null && searchSubject.IsDirectory)
            {
                // Backslash is WildcardQuery's escape character, so path separators are doubled to
                // match literally.
                Query filePathQuery = new WildcardQuery(new Term(IndexingFields.FILEPATH, searchSubject.ResPath.ToLower().Replace("\\", "\\\\")));
                booleanQuery.Add(filePathQuery, Occur.MUST);
            }
            else if (searchSubject.ResPath != null && !searchSubject.IsDirectory)
            {
                // A single file must match the lowercased path exactly.
                Query filePathQuery = new TermQuery(new Term(IndexingFields.FILEPATH, searchSubject.ResPath.ToLower()));
                booleanQuery.Add(filePathQuery, Occur.MUST);
            }

            if (mailFolder != null)
            {
                Query mailFolderQuery = null;

                // With subfolders, the escaped folder path gets a trailing '*'; "Inbox\Sub"
                // becomes "Inbox\\Sub*" and also matches deeper folders. Without subfolders, the
                // unescaped path must match exactly, and neither form is lowercased.
                if (includeMailFolderSubfolders)
                    mailFolderQuery = new WildcardQuery(new Term(MessageIndexingFields.MAILFOLDER, mailFolder.Path.Replace("\\", "\\\\") + "*"));
                else
                    mailFolderQuery = new TermQuery(new Term(MessageIndexingFields.MAILFOLDER, mailFolder.Path));

                booleanQuery.Add(mailFolderQuery, Occur.MUST);
            }

            return booleanQuery;
        }
    }

    public class LuceneQueryReadyEventArgs
    {
        public string Query { get; set; }
    }

    /// <summary>
    /// DbPath locates the index to open. ResPath, when set, limits results to one file or, with
    /// IsDirectory, to a wildcard path pattern.
    /// </summary>
    public class SearchSubject
    {
        public MailFolder MailFolder { get; set; }
        public string DbPath { get; set; }
        public string ResPath { get; set; }
        public bool IsDirectory { get; set; }
    }

    public class TopTermDTO
    {
        public string Term { get; set; }
        public long Freq { get; set; }
    }
}
