/*
 * Writes a term-frequency report to a new CSV file: a header row, then one "term, value" line per
 * dictionary entry, in enumeration order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MailIndexer
{
    public class StatsLogic
    {
        public void WriteTermScoreReportToCsv(string path, IDictionary<string, long> report)
        {
            // CreateNew makes the call throw IOException if the file already exists.
            using (Stream output = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                StreamWriter writer = new StreamWriter(output);
                writer.WriteLine("Term, Total Term Freq");
                writer.Write(string.Join(System.Environment.NewLine, report.Select<KeyValuePair<string, long>, string>(x => x.Key + ", " + x.Value.ToString())));
                writer.WriteLine();
                writer.Flush();
                writer.Close();
            }
        }
    }
}
