/*
 * The converter factory of Zaltenor.SmartFormats: GetConverter(from, to) gives a converter to text
 * ("txt") for pdf (PdfPig), rtf (RtfPipe to HTML, then its text), html and htm (HtmlAgilityPack) and
 * txt and log, and null for any other pair (the legacy Office formats would need Microsoft Office).
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using UglyToad.PdfPig;

namespace Zaltenor.SmartFormats {
	public interface IConverter {
		/// <summary>The text of data in memory (UTF-8), or null when it can't be converted or the deadline has passed.</summary>
		IConvData Convert(ConvData data, DateTime deadline);
	}

	public class Factory {
		public IConverter GetConverter(string fromFormat, string toFormat) {
			if (!string.Equals(toFormat, "txt", StringComparison.OrdinalIgnoreCase))
				return null;
			switch ((fromFormat ?? "").ToLowerInvariant()) {
				case "pdf": return new TextConverter(PdfToText);
				case "rtf": return new TextConverter(s => HtmlToText(RtfPipe.Rtf.ToHtml(new StreamReader(s).ReadToEnd())));
				case "html":
				case "htm": return new TextConverter(s => { var doc = new HtmlDocument(); doc.Load(s, true); return HtmlToText(doc); });
				case "txt":
				case "log": return new TextConverter(s => new StreamReader(s, true).ReadToEnd());
				default: return null;
			}
		}

		static string PdfToText(Stream s) {
			using (PdfDocument pdf = PdfDocument.Open(s))
				return string.Join(Environment.NewLine, pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
		}

		static string HtmlToText(string html) {
			var doc = new HtmlDocument();
			doc.LoadHtml(html);
			return HtmlToText(doc);
		}

		static string HtmlToText(HtmlDocument doc) {
			var texts = doc.DocumentNode.Descendants().OfType<HtmlTextNode>()
				.Where(t => t.ParentNode.Name != "script" && t.ParentNode.Name != "style")
				.Select(t => HtmlEntity.DeEntitize(t.Text).Trim()).Where(t => t.Length > 0);
			return string.Join(" ", texts);
		}

		class TextConverter : IConverter {
			readonly Func<Stream, string> toText;

			public TextConverter(Func<Stream, string> toText) {
				this.toText = toText;
			}

			public IConvData Convert(ConvData data, DateTime deadline) {
				if (DateTime.Now > deadline)
					return null;
				string text;
				try {
					using (Stream input = data.OpenInput())
						text = toText(input);
				}
				catch (Exception) {
					return null;
				}
				return ConvData.CreateFromBytes(Encoding.UTF8.GetBytes(text));
			}
		}
	}
}
