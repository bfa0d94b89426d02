/*
 * Stands in for DevExpress.XtraTreeList.ViewInfo (DevExpress, not available here): where the tree list
 * last drew each visible row and cell, in its client coordinates. A cell's EditorViewInfo holds its laid-out
 * text (StringInfo), so links in it can be found under a point.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo {
	public class TreeListViewInfo {
		public TreeListRowsInfo RowsInfo { get; } = new TreeListRowsInfo();
	}

	public class TreeListRowsInfo {
		public List<RowInfo> Rows { get; } = new List<RowInfo>();
	}

	public class RowInfo {
		public Rectangle Bounds { get; internal set; }
		public TreeListNode Node { get; internal set; }
		public List<CellInfo> Cells { get; } = new List<CellInfo>();
		internal Rectangle ButtonBounds, ImageBounds;
	}

	public class CellInfo {
		/// <summary>The cell's own area: for the first column, right of the indent, button and image.</summary>
		public Rectangle Bounds { get; internal set; }
		public RowInfo RowInfo { get; internal set; }
		public BaseEditViewInfo EditorViewInfo { get; internal set; }
		internal TreeListColumn Column;
		internal AppearanceObject Appearance;
	}
}
