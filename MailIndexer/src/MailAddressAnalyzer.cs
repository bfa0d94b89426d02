/*
 * Builds the analysis chain for address fields, which splits text with EmailAddressTokenizer and
 * then lowercases every token. Because of this, address searches ignore case when the same
 * analyzer is used at query time.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using System.IO;

namespace MailIndexer
{
    public class MailAddressAnalyzer : Analyzer
    {
        protected override TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
        {
            Tokenizer tokenizer = new EmailAddressTokenizer(Lucene.Net.Util.LuceneVersion.LUCENE_48, reader);
            // Wrapping the tokenizer means that lowercasing happens after splitting. Both parts
            // use the same Lucene version constant.
            LowerCaseFilter filter = new LowerCaseFilter(Lucene.Net.Util.LuceneVersion.LUCENE_48, tokenizer);
            return new TokenStreamComponents(tokenizer, filter);
        }
    }
}
