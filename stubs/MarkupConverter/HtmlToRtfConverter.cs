/*
 * Stand-in for the MarkupConverter library's HtmlToRtfConverter (not served here): only
 * ConvertHtmlToTxt, which reduces HTML to its readable text through HtmlAgilityPack.
 */
using System.Linq;
using HtmlAgilityPack;

namespace MarkupConverter {
	public static class HtmlToRtfConverter {
		/// <summary>The text of the HTML without scripts, styles and tags, entities decoded; empty for null.</summary>
		public static string ConvertHtmlToTxt(string html) {
			if (html == null)
				return string.Empty;
			var doc = new HtmlDocument();
			doc.LoadHtml(html);
			var texts = doc.DocumentNode.Descendants().OfType<HtmlTextNode>()
				.Where(t => t.ParentNode.Name != "script" && t.ParentNode.Name != "style")
				.Select(t => HtmlEntity.DeEntitize(t.Text).Trim()).Where(t => t.Length > 0);
			return string.Join(" ", texts);
		}
	}
}
