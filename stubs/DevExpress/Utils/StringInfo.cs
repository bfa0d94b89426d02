/*
 * Stands in for DevExpress.Utils.Text.StringInfo and its blocks (DevExpress, not available here): one line
 * of text cut into plain and link blocks, each with its bounds, as a tree-list cell or a tooltip lays it
 * out. The only markup read is the link the program writes, <a href="…">…</a> or <a href="…">…</href>;
 * every other character is shown as it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using DevExpress.Utils.Text.Internal;

namespace DevExpress.Utils.Text.Internal {
	public enum StringBlockType { Text, Link }

	public class StringBlock {
		public StringBlockType Type { get; internal set; }
		public string Text { get; internal set; }
		/// <summary>The link's href, handed to whoever handles the click.</summary>
		internal string Href;
	}
}

namespace DevExpress.Utils.Text {
	public class StringInfo {
		static readonly Regex LinkMarkup = new Regex("<a href=\"([^\"]*)\">(.*?)</(?:a|href)>", RegexOptions.IgnoreCase);
		static readonly Graphics Measurer = Graphics.FromImage(new Bitmap(1, 1));
		static readonly StringFormat Format = CreateFormat();

		public bool HasHyperlink { get; private set; }
		public List<StringBlock> Blocks { get; } = new List<StringBlock>();
		/// <summary>Parallel to Blocks, in the coordinates of the control that lays the text out.</summary>
		public List<Rectangle> BlocksBounds { get; } = new List<Rectangle>();

		static StringFormat CreateFormat() {
			StringFormat f = (StringFormat)StringFormat.GenericTypographic.Clone();
			f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return f;
		}

		/// <summary>Lays the text out on one line from the left of bounds, centred vertically.</summary>
		internal static StringInfo Calc(string text, Font font, Rectangle bounds, bool html) {
			StringInfo info = new StringInfo();
			text = text ?? "";
			int pos = 0;
			if (html) {
				foreach (Match m in LinkMarkup.Matches(text)) {
					info.Add(text.Substring(pos, m.Index - pos), null);
					info.Add(m.Groups[2].Value, m.Groups[1].Value);
					pos = m.Index + m.Length;
				}
			}
			info.Add(text.Substring(pos), null);
			float x = bounds.X;
			foreach (StringBlock b in info.Blocks) {
				SizeF s = Measurer.MeasureString(b.Text, font, PointF.Empty, Format);
				int h = (int)Math.Ceiling(s.Height);
				info.BlocksBounds.Add(new Rectangle((int)x, bounds.Y + (bounds.Height - h) / 2, (int)Math.Ceiling(s.Width), h));
				x += s.Width;
			}
			return info;
		}

		void Add(string text, string href) {
			if (text.Length == 0)
				return;
			Blocks.Add(new StringBlock { Type = href == null ? StringBlockType.Text : StringBlockType.Link, Text = text, Href = href });
			HasHyperlink |= href != null;
		}

		/// <summary>Width of the whole line.</summary>
		internal int Width {
			get { return BlocksBounds.Count == 0 ? 0 : BlocksBounds[BlocksBounds.Count - 1].Right - BlocksBounds[0].Left; }
		}

		internal StringBlock BlockAt(Point p) {
			for (int i = 0; i < Blocks.Count; i++)
				if (BlocksBounds[i].Contains(p))
					return Blocks[i];
			return null;
		}

		/// <summary>Draws the blocks where Calc put them; links blue and underlined.</summary>
		internal void Draw(Graphics g, Font font, Color foreColor) {
			using (Brush text = new SolidBrush(foreColor)) {
				for (int i = 0; i < Blocks.Count; i++) {
					Rectangle r = BlocksBounds[i];
					bool link = Blocks[i].Type == StringBlockType.Link;
					g.DrawString(Blocks[i].Text, font, link ? Brushes.Blue : text, r.Location, Format);
					if (link)
						g.DrawLine(Pens.Blue, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
				}
			}
		}
	}
}
