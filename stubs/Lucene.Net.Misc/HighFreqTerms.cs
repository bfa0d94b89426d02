/*
 * Stand-in for Lucene.Net.Misc's HighFreqTerms and TermStats (the package is not served here):
 * the most frequent terms of one field, read from the index's term dictionary and ranked by
 * document frequency or by total term frequency.
 */
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Index;

namespace Lucene.Net.Misc {
	public static class HighFreqTerms {
		/// <summary>The numTerms terms of field that rank highest by comparer, highest first; none when the field has no terms.</summary>
		public static TermStats[] GetHighFreqTerms(IndexReader reader, int numTerms, string field, IComparer<TermStats> comparer) {
			var all = new List<TermStats>();
			Terms terms = MultiFields.GetTerms(reader, field);
			if (terms != null) {
				TermsEnum te = terms.GetEnumerator();
				while (te.MoveNext())
					all.Add(new TermStats(te.Term.Utf8ToString(), te.DocFreq, te.TotalTermFreq));
			}
			return all.OrderByDescending(t => t, comparer).Take(numTerms).ToArray();
		}

		public sealed class DocFreqComparer : IComparer<TermStats> {
			public int Compare(TermStats a, TermStats b) {
				int res = a.DocFreq.CompareTo(b.DocFreq);
				return res != 0 ? res : string.CompareOrdinal(b.TermText, a.TermText);
			}
		}

		public sealed class TotalTermFreqComparer : IComparer<TermStats> {
			public int Compare(TermStats a, TermStats b) {
				int res = a.TotalTermFreq.CompareTo(b.TotalTermFreq);
				return res != 0 ? res : string.CompareOrdinal(b.TermText, a.TermText);
			}
		}
	}

	public sealed class TermStats {
		internal readonly string TermText;
		public int DocFreq { get; }
		public long TotalTermFreq { get; }

		public TermStats(string termText, int docFreq, long totalTermFreq) {
			TermText = termText;
			DocFreq = docFreq;
			TotalTermFreq = totalTermFreq;
		}

		public override string ToString() {
			return "TermStats: Term=" + TermText + " DocFreq=" + DocFreq + " TotalTermFreq=" + TotalTermFreq;
		}
	}
}
