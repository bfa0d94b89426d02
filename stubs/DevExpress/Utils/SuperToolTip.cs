/*
 * Stands in for DevExpress.Utils.SuperToolTip and the pieces the program fills it with (DevExpress, not
 * available here): a title with an image, separators and text items, handed back to a ToolTipController
 * through ToolTipControlInfo.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils {
	public class ToolTipControlInfo {
		public SuperToolTip SuperTip { get; set; }
		/// <summary>What the tip is about; becomes the controller's ActiveObject while it shows.</summary>
		public object Object { get; set; }
	}

	public class SuperToolTip {
		public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
	}

	public class ToolTipItemCollection {
		internal readonly List<ToolTipItem> List = new List<ToolTipItem>();

		public ToolTipTitleItem AddTitle(string text) {
			ToolTipTitleItem title = new ToolTipTitleItem { Text = text };
			List.Add(title);
			return title;
		}
		public void AddSeparator() {
			List.Add(new ToolTipSeparatorItem());
		}
		public void Add(ToolTipItem item) {
			List.Add(item);
		}
	}

	public class ToolTipItem {
		public string Text { get; set; }
	}

	public class ToolTipTitleItem : ToolTipItem {
		public ToolTipItemImageOptions ImageOptions { get; } = new ToolTipItemImageOptions();
	}

	public class ToolTipItemImageOptions {
		public Image Image { get; set; }
	}

	/// <summary>A line between items.</summary>
	class ToolTipSeparatorItem : ToolTipItem {
	}
}
