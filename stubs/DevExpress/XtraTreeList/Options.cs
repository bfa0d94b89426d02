/*
 * Stands in for the DevExpress.XtraTreeList options, enums, event arguments and hit info the program uses
 * (DevExpress, not available here); TreeList.cs acts on them.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	/// <summary>Default opens a cell's editor on the click that focuses it; MouseDownFocused only on a click in the already focused cell.</summary>
	public enum TreeListEditorShowMode { Default, MouseDownFocused }
	public enum LineStyle { Percent50 }

	public class TreeListOptionsView {
		/// <summary>ShowIndicator and ShowColumns are kept but not drawn: every caller turns them off.</summary>
		public bool ShowIndicator { get; set; } = true;
		public bool ShowColumns { get; set; } = true;
		public bool ShowHorzLines { get; set; } = true;
		public bool ShowVertLines { get; set; } = true;
		public bool ShowButtons { get; set; } = true;
	}

	public class TreeListOptionsBehavior {
		public bool Editable { get; set; } = true;
		public TreeListEditorShowMode EditorShowMode { get; set; }
	}

	/// <summary>Kept for the designer's code; the stand-in has no built-in menus.</summary>
	public class TreeListOptionsMenu {
		public bool ShowExpandCollapseItems { get; set; } = true;
	}

	public class TreeListAppearanceCollection {
		public AppearanceObject FocusedRow { get; } = new AppearanceObject { BackColor = System.Drawing.Color.FromArgb(204, 228, 247) };
		public AppearanceObject SelectedRow { get; } = new AppearanceObject { BackColor = System.Drawing.Color.FromArgb(229, 236, 243) };
	}

	public class TreeListHitInfo {
		public TreeListNode Node { get; internal set; }
		public TreeListColumn Column { get; internal set; }
	}

	public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);
	public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

	public class BeforeFocusNodeEventArgs : EventArgs {
		public bool CanFocus { get; set; } = true;
	}

	public class FocusedNodeChangedEventArgs : EventArgs {
		public TreeListNode Node { get; internal set; }
	}

	public class CellValueChangedEventArgs : EventArgs {
		public TreeListNode Node { get; internal set; }
		public TreeListColumn Column { get; internal set; }
		public object Value { get; internal set; }
		public bool ChangedByUser { get; internal set; }
	}

	public class GetCustomNodeCellStyleEventArgs : EventArgs {
		public TreeListNode Node { get; internal set; }
		public AppearanceObject Appearance { get; internal set; }
	}

	public class GetCustomNodeCellEditEventArgs : EventArgs {
		public TreeListNode Node { get; internal set; }
		public TreeListColumn Column { get; internal set; }
		public RepositoryItem RepositoryItem { get; set; }
	}
}
