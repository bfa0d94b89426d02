/*
 * Splits text into tokens at whitespace and at the characters < > ; @ and ., leaving the parts of
 * an address as separate terms.
 */
using Lucene.Net.Analysis.Util;
using System;
using System.IO;

namespace MailIndexer
{
    public sealed class EmailAddressTokenizer : CharTokenizer
    {
        public EmailAddressTokenizer(Lucene.Net.Util.LuceneVersion version, TextReader input) : base(version, input)
        {
        }

        protected override bool IsTokenChar(int c)
        {
            if (!Char.IsWhiteSpace((char)c) && c != '<' && c != '>' && c != ';' && c != '@' && c != '.')
                return true;
            else
                return false;
        }
    }
}
