/*
 * Stands in for DevExpress.XtraTreeList.Columns.TreeListColumn (DevExpress, not available here). Visible
 * columns are drawn in VisibleIndex order (those without one after the rest), their widths stretched to
 * fill the tree list. A column is visible unless set otherwise.
 */
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns {
	public class TreeListColumn {
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public int VisibleIndex { get; set; } = -1;
		public int Width { get; set; } = 75;
		/// <summary>The cell editor; a plain text edit when null.</summary>
		public RepositoryItem ColumnEdit { get; set; }
		public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
	}

	/// <summary>AllowMove and AllowSort are kept for the designer's code: the stand-in neither moves nor sorts.</summary>
	public class TreeListOptionsColumn {
		public bool AllowEdit { get; set; } = true;
		public bool AllowMove { get; set; } = true;
		public bool AllowSort { get; set; } = true;
	}
}
