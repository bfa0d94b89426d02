/*
 * Small helpers of the library: the mail file format by extension (an OST file has the PST format,
 * OstExtension tells the two apart), which files are containers (PST, OST, MBOX), and WrapString,
 * which makes a text fit a one-line label.
 */
using System.IO;

namespace Zaltenor.Mail {
	public static class Helper {
		/// <summary>The OST extension, upper case and without its dot.</summary>
		public static readonly string OstExtension = "OST";

		/// <summary>
		/// ".pst" and ".ost" give PST, ".mbox" MBOX, ".msg" MSG, ".mht" MHT, ".mhtml" MHTML; any
		/// other extension, or none, gives EML. Case is ignored.
		/// </summary>
		public static MailFileFormat GetFileTypeByExtension(string path) {
			string ext = Path.GetExtension(path ?? "").TrimStart('.').ToUpperInvariant();
			switch (ext) {
				case "PST": return MailFileFormat.PST;
				case "MBOX": return MailFileFormat.MBOX;
				case "MSG": return MailFileFormat.MSG;
				case "MHT": return MailFileFormat.MHT;
				case "MHTML": return MailFileFormat.MHTML;
				default: return ext == OstExtension ? MailFileFormat.PST : MailFileFormat.EML;
			}
		}

		public static bool IsMailContainer(string path) {
			MailFileFormat format = GetFileTypeByExtension(path);
			return format == MailFileFormat.PST || format == MailFileFormat.MBOX;
		}

		/// <summary>
		/// Null gives an empty text; line breaks and tabs become spaces and "&amp;" is doubled, so a
		/// label shows the text on one line as it is.
		/// </summary>
		public static string WrapString(string text) {
			if (text == null)
				return string.Empty;
			return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ').Replace("&", "&&");
		}
	}
}
