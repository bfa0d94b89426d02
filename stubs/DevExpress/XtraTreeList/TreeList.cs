/*
 * Stands in for DevExpress.XtraTreeList.TreeList (DevExpress, not available here), drawn on a plain
 * Control with the members the program calls. Each visible node is a row: indent, expand/collapse button,
 * the node's image, then one cell per visible column, its text laid out by StringInfo (links too when the
 * cell's repository item draws HTML) in the colours NodeCellStyle gives. A click focuses and selects the
 * row (BeforeFocusNode may refuse) and may open the cell's editor, a TextBox or a ComboBox, which commits
 * through ValidatingEditor (an invalid value keeps it open and shows ErrorText), CellValueChanged and
 * HiddenEditor. ViewInfo keeps the rows and cells as last laid out, for hit tests by the program.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList {
	public class TreeList : Control, ISupportInitialize {
		const int Indent = 18;

		readonly VScrollBar _scroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
		readonly RepositoryItemTextEdit _defaultEdit = new RepositoryItemTextEdit();
		TreeListNode _focused;
		TreeListColumn _focusedColumn;
		ToolTipController _toolTipController;
		int _top;
		TreeListColumn[] _columns = new TreeListColumn[0];
		int[] _columnRight = new int[0];

		Control _editor;
		Label _error;
		TreeListNode _editNode;
		TreeListColumn _editColumn;
		RepositoryItem _editItem;
		bool _modified;

		public TreeList() {
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			Nodes = new TreeListNodes(this);
			_scroll.ValueChanged += (s, e) => {
				if (_top != _scroll.Value) {
					CloseEditor();
					_top = _scroll.Value;
					Invalidate();
				}
			};
			Controls.Add(_scroll);
		}

		/// <summary>
		/// A plain list here, unlike the real control's TreeListColumnCollection. A column added to
		/// it is not tied to this tree list and causes no repaint of its own. It shows on the next
		/// layout, which reads Visible, VisibleIndex and Width.
		/// </summary>
		public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();
		public TreeListNodes Nodes { get; }
		public TreeListMultiSelection Selection { get; } = new TreeListMultiSelection();
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
		public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
		/// <summary>
		/// A plain list that nothing in this stub reads. Unlike the real RepositoryItemCollection,
		/// adding an item here has no effect. A cell gets its editor only from the column's
		/// ColumnEdit or from CustomNodeCellEdit.
		/// </summary>
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		/// <summary>The node images come from SelectImageList, else from this list.</summary>
		public ImageList StateImageList { get; set; }
		public ImageList SelectImageList { get; set; }
		/// <summary>Kept, not drawn.</summary>
		public LineStyle TreeLineStyle { get; set; }
		public TreeListViewInfo ViewInfo { get; } = new TreeListViewInfo();

		public ToolTipController ToolTipController {
			get { return _toolTipController; }
			set {
				_toolTipController = value;
				value?.Attach(this);
			}
		}

		public TreeListNode FocusedNode {
			get { return _focused; }
			set { ChangeFocus(value, true); }
		}

		/// <summary>The column last clicked; the first visible one until then.</summary>
		public TreeListColumn FocusedColumn {
			get { return _focusedColumn ?? VisibleColumns().FirstOrDefault(); }
			set { _focusedColumn = value; }
		}

		public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
		public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
		public event BeforeFocusNodeEventHandler BeforeFocusNode;
		public event FocusedNodeChangedEventHandler FocusedNodeChanged;
		public event CellValueChangedEventHandler CellValueChanging;
		public event CellValueChangedEventHandler CellValueChanged;
		public event BaseContainerValidateEditorEventHandler ValidatingEditor;
		public event EventHandler HiddenEditor;
		public event EventHandler ShownEditor;
		public event CancelEventHandler ShowingEditor;

		/// <summary>
		/// BeginInit and EndInit do nothing here, so each change made between them invalidates at
		/// once. The real control instead holds back its updates until EndInit.
		/// </summary>
		public void BeginInit() {
		}
		public void EndInit() {
		}

		#region Nodes

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) {
			return AppendNode(nodeData, parentNode, null);
		}

		/// <summary>nodeData holds the cells' values in column order. The first node appended to an empty tree gets the focus.</summary>
		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag) {
			object[] values = nodeData is object[] ? (object[])((object[])nodeData).Clone() : new object[] { nodeData };
			TreeListNode node = new TreeListNode(this, parentNode, values) { Tag = tag };
			(parentNode != null ? parentNode.Nodes : Nodes).List.Add(node);
			if (_focused == null)
				ChangeFocus(node, false);
			Invalidate();
			return node;
		}

		/// <summary>Removes the node and its subtree; focus moves to a neighbour, or the parent, if it was inside.</summary>
		public void DeleteNode(TreeListNode node) {
			if (node == null || node.Tree != this)
				return;
			TreeListNodes owner = node.ParentNode != null ? node.ParentNode.Nodes : Nodes;
			int index = owner.List.IndexOf(node);
			if (index < 0)
				return;
			if (_editNode != null && _editNode.IsInside(node))
				HideEditor();
			owner.List.RemoveAt(index);
			Selection.List.RemoveAll(n => n.IsInside(node));
			if (_focused != null && _focused.IsInside(node)) {
				_focused = null;
				ChangeFocus(owner[index] ?? owner[index - 1] ?? node.ParentNode ?? Nodes[0], false);
			}
			Invalidate();
		}

		public void ExpandAll() {
			ExpandAll(Nodes);
		}

		void ExpandAll(TreeListNodes nodes) {
			foreach (TreeListNode node in nodes.List) {
				node.Expanded = true;
				ExpandAll(node.Nodes);
			}
		}

		/// <summary>Expands the node's parents and scrolls it into view.</summary>
		public void MakeNodeVisible(TreeListNode node) {
			for (TreeListNode p = node.ParentNode; p != null; p = p.ParentNode)
				p.Expanded = true;
			int i = VisibleNodes().IndexOf(node), capacity = Math.Max(1, ClientSize.Height / RowHeight);
			if (i >= 0 && i < _top)
				_top = i;
			else if (i >= _top + capacity)
				_top = i - capacity + 1;
			Invalidate();
		}

		void ChangeFocus(TreeListNode node, bool ask) {
			if (node == _focused)
				return;
			CloseEditor();
			if (_editor != null)
				return;
			if (ask) {
				BeforeFocusNodeEventArgs e = new BeforeFocusNodeEventArgs();
				BeforeFocusNode?.Invoke(this, e);
				if (!e.CanFocus)
					return;
			}
			_focused = node;
			Selection.List.Clear();
			if (node != null)
				Selection.List.Add(node);
			Invalidate();
			if (node != null)
				FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs { Node = node });
		}

		internal int ColumnIndex(object column) {
			return column is TreeListColumn ? Columns.IndexOf((TreeListColumn)column) : Convert.ToInt32(column);
		}

		internal void RaiseCellValueChanged(TreeListNode node, TreeListColumn column, object value, bool byUser) {
			CellValueChanged?.Invoke(this, new CellValueChangedEventArgs { Node = node, Column = column, Value = value, ChangedByUser = byUser });
		}

		List<TreeListNode> VisibleNodes() {
			List<TreeListNode> list = new List<TreeListNode>();
			AddVisible(Nodes, list);
			return list;
		}

		static void AddVisible(TreeListNodes nodes, List<TreeListNode> list) {
			foreach (TreeListNode node in nodes.List) {
				list.Add(node);
				if (node.Expanded)
					AddVisible(node.Nodes, list);
			}
		}

		#endregion

		#region Layout and drawing

		ImageList Images {
			get { return SelectImageList ?? StateImageList; }
		}

		int RowHeight {
			get { return Math.Max(Math.Max(Font.Height, Appearance.FocusedRow.Font.Height) + 4, Images != null ? Images.ImageSize.Height + 2 : 0); }
		}

		IEnumerable<TreeListColumn> VisibleColumns() {
			return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex);
		}

		RepositoryItem CellEdit(TreeListNode node, TreeListColumn column) {
			GetCustomNodeCellEditEventArgs e = new GetCustomNodeCellEditEventArgs { Node = node, Column = column, RepositoryItem = column.ColumnEdit ?? _defaultEdit };
			CustomNodeCellEdit?.Invoke(this, e);
			return e.RepositoryItem ?? _defaultEdit;
		}

		AppearanceObject CellAppearance(TreeListNode node) {
			AppearanceObject a = new AppearanceObject { Font = Font, BackColor = BackColor, ForeColor = ForeColor };
			if (node.Focused)
				Appearance.FocusedRow.ApplyTo(a);
			else if (node.Selected)
				Appearance.SelectedRow.ApplyTo(a);
			NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs { Node = node, Appearance = a });
			// A colour set to Color.Empty means none: the tree list's own applies.
			if (a.BackColor.IsEmpty)
				a.BackColor = BackColor;
			if (a.ForeColor.IsEmpty)
				a.ForeColor = ForeColor;
			return a;
		}

		/// <summary>Lays out the rows that fit, from the scroll position down, into ViewInfo.</summary>
		void CalcViewInfo() {
			List<TreeListNode> visible = VisibleNodes();
			int rowHeight = RowHeight, capacity = Math.Max(1, ClientSize.Height / rowHeight);
			bool scroll = visible.Count > capacity;
			if (_scroll.Visible != scroll)
				_scroll.Visible = scroll;
			_top = Math.Max(0, Math.Min(_top, visible.Count - capacity));
			if (scroll) {
				_scroll.Maximum = visible.Count - 1;
				_scroll.LargeChange = capacity;
				_scroll.Value = _top;
			}
			int width = ClientSize.Width - (scroll ? _scroll.Width : 0);
			_columns = VisibleColumns().ToArray();
			_columnRight = new int[_columns.Length];
			// Columns always share the client width in proportion to their Width values, each
			// counted as at least 1. For example, widths 30 and 70 across 400 pixels give right
			// edges at 120 and 400. The real control can scroll sideways when its columns are
			// wider than the view; this stub has only a vertical scroll bar.
			int total = Math.Max(1, _columns.Sum(c => Math.Max(1, c.Width))), sum = 0;
			for (int c = 0; c < _columns.Length; c++) {
				sum += Math.Max(1, _columns[c].Width);
				_columnRight[c] = width * sum / total;
			}

			List<RowInfo> rows = ViewInfo.RowsInfo.Rows;
			rows.Clear();
			for (int i = _top, y = 0; i < visible.Count && y < ClientSize.Height; i++, y += rowHeight) {
				TreeListNode node = visible[i];
				RowInfo row = new RowInfo { Node = node, Bounds = new Rectangle(0, y, width, rowHeight) };
				int left = node.Level * Indent;
				if (OptionsView.ShowButtons) {
					if (node.Nodes.List.Count > 0)
						row.ButtonBounds = new Rectangle(left, y, Indent, rowHeight);
					left += Indent;
				}
				int image = node.Focused ? node.SelectImageIndex : node.ImageIndex;
				if (Images != null && image >= 0 && image < Images.Images.Count) {
					Size size = Images.ImageSize;
					row.ImageBounds = new Rectangle(left, y + (rowHeight - size.Height) / 2, size.Width, size.Height);
					left += size.Width + 2;
				}
				for (int c = 0; c < _columns.Length; c++) {
					int cellLeft = c == 0 ? left : _columnRight[c - 1];
					Rectangle bounds = new Rectangle(cellLeft, y, Math.Max(0, _columnRight[c] - cellLeft), rowHeight);
					RepositoryItem item = CellEdit(node, _columns[c]);
					AppearanceObject appearance = CellAppearance(node);
					BaseEditViewInfo viewInfo = item.CreateViewInfo();
					viewInfo.StringInfo = StringInfo.Calc(Convert.ToString(node[_columns[c]]), appearance.Font,
						new Rectangle(bounds.X + 2, y, bounds.Width - 4, rowHeight), item.AllowHtmlDraw);
					row.Cells.Add(new CellInfo { Bounds = bounds, RowInfo = row, EditorViewInfo = viewInfo, Column = _columns[c], Appearance = appearance });
				}
				rows.Add(row);
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			CalcViewInfo();
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			foreach (RowInfo row in ViewInfo.RowsInfo.Rows) {
				if (!row.ButtonBounds.IsEmpty)
					DrawButton(g, row.ButtonBounds, row.Node.Expanded);
				if (!row.ImageBounds.IsEmpty)
					Images.Draw(g, row.ImageBounds.Location, row.Node.Focused ? row.Node.SelectImageIndex : row.Node.ImageIndex);
				foreach (CellInfo cell in row.Cells) {
					using (Brush back = new SolidBrush(cell.Appearance.BackColor))
						g.FillRectangle(back, cell.Bounds);
					g.SetClip(cell.Bounds);
					cell.EditorViewInfo.StringInfo.Draw(g, cell.Appearance.Font, cell.Appearance.ForeColor);
					g.ResetClip();
					if (OptionsView.ShowVertLines)
						g.DrawLine(Pens.LightGray, cell.Bounds.Right - 1, cell.Bounds.Top, cell.Bounds.Right - 1, cell.Bounds.Bottom - 1);
				}
				if (OptionsView.ShowHorzLines)
					g.DrawLine(Pens.LightGray, 0, row.Bounds.Bottom - 1, row.Bounds.Right, row.Bounds.Bottom - 1);
			}
			base.OnPaint(e);
		}

		static void DrawButton(Graphics g, Rectangle r, bool expanded) {
			Rectangle box = new Rectangle(r.X + (r.Width - 9) / 2, r.Y + (r.Height - 9) / 2, 8, 8);
			g.FillRectangle(Brushes.White, box);
			g.DrawRectangle(Pens.Gray, box);
			g.DrawLine(Pens.Black, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
			if (!expanded)
				g.DrawLine(Pens.Black, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
		}

		#endregion

		#region Mouse and keyboard

		RowInfo RowAt(Point p) {
			return ViewInfo.RowsInfo.Rows.FirstOrDefault(r => r.Bounds.Contains(p));
		}

		/// <summary>The column under x; the first column takes in the indent.</summary>
		TreeListColumn ColumnAt(int x) {
			for (int c = 0; c < _columns.Length; c++)
				if (x < _columnRight[c])
					return x >= 0 ? _columns[c] : null;
			return null;
		}

		public TreeListHitInfo CalcHitInfo(Point pt) {
			CalcViewInfo();
			RowInfo row = RowAt(pt);
			return new TreeListHitInfo { Node = row?.Node, Column = row != null ? ColumnAt(pt.X) : null };
		}

		/// <summary>MouseDown handlers run first (the program's link helper may veto the focus change through BeforeFocusNode).</summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			if (_editor != null) {
				CloseEditor();
				if (_editor != null)
					return;
			}
			Focus();
			CalcViewInfo();
			base.OnMouseDown(e);
			RowInfo row = RowAt(e.Location);
			if (row == null)
				return;
			if (e.Button == MouseButtons.Left && row.ButtonBounds.Contains(e.Location)) {
				row.Node.Expanded = !row.Node.Expanded;
				return;
			}
			TreeListColumn column = ColumnAt(e.X);
			bool wasFocused = row.Node == _focused && column == FocusedColumn;
			ChangeFocus(row.Node, true);
			if (_focused != row.Node || e.Button != MouseButtons.Left || column == null)
				return;
			FocusedColumn = column;
			if (OptionsBehavior.EditorShowMode == TreeListEditorShowMode.Default || wasFocused)
				ShowEditor();
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			RowInfo row = RowAt(e.Location);
			CellInfo cell = row?.Cells.FirstOrDefault(c => c.Bounds.Contains(e.Location));
			Cursor = cell != null ? cell.EditorViewInfo.GetMouseCursor(e.Location) : Cursors.Default;
			base.OnMouseMove(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			CloseEditor();
			_top = Math.Max(0, _top - Math.Sign(e.Delta) * 3);
			Invalidate();
			base.OnMouseWheel(e);
		}

		protected override bool IsInputKey(Keys keyData) {
			return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
		}

		/// <summary>Up and down move the focus, left and right collapse and expand.</summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			// Only the four arrow keys act here. The real control also moves the focus with Page
			// Up, Page Down, Home and End.
			List<TreeListNode> visible = VisibleNodes();
			int i = visible.IndexOf(_focused);
			if (e.KeyCode == Keys.Up && i > 0 || e.KeyCode == Keys.Down && i >= 0 && i < visible.Count - 1) {
				ChangeFocus(visible[e.KeyCode == Keys.Up ? i - 1 : i + 1], true);
				MakeNodeVisible(_focused);
			} else if ((e.KeyCode == Keys.Left || e.KeyCode == Keys.Right) && _focused != null)
				_focused.Expanded = e.KeyCode == Keys.Right;
			base.OnKeyDown(e);
		}

		/// <summary>In the editor, Enter commits (and goes on to the parents) and Escape cancels.</summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			if (_editor != null && keyData == Keys.Escape) {
				HideEditor();
				return true;
			}
			if (_editor != null && keyData == Keys.Enter)
				CloseEditor();
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			if (_editor != null)
				_editor.Focus();
		}

		#endregion

		#region Editor

		/// <summary>Opens the focused cell's editor when editing is allowed and ShowingEditor doesn't cancel.</summary>
		public void ShowEditor() {
			TreeListNode node = _focused;
			TreeListColumn column = FocusedColumn;
			if (_editor != null || node == null || column == null || !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit)
				return;
			CancelEventArgs cancel = new CancelEventArgs();
			ShowingEditor?.Invoke(this, cancel);
			if (cancel.Cancel)
				return;
			MakeNodeVisible(node);
			CalcViewInfo();
			CellInfo cell = ViewInfo.RowsInfo.Rows.Where(r => r.Node == node).SelectMany(r => r.Cells).FirstOrDefault(c => c.Column == column);
			if (cell == null)
				return;
			RepositoryItem item = CellEdit(node, column);
			object value = node[column];
			RepositoryItemComboBox combo = item as RepositoryItemComboBox;
			if (combo != null) {
				ComboBox box = new ComboBox { DropDownStyle = combo.TextEditStyle == TextEditStyles.HideTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown };
				box.Items.AddRange(combo.Items.ToArray());
				int i = combo.Items.IndexOf(value);
				if (i < 0)
					i = combo.Items.FindIndex(x => Convert.ToString(x) == Convert.ToString(value));
				box.SelectedIndex = i;
				if (i < 0 && box.DropDownStyle == ComboBoxStyle.DropDown)
					box.Text = Convert.ToString(value);
				box.SelectedIndexChanged += EditorChanged;
				if (box.DropDownStyle == ComboBoxStyle.DropDown)
					box.TextChanged += EditorChanged;
				_editor = box;
			} else {
				_editor = new TextBox { Text = Convert.ToString(value), ReadOnly = item.ReadOnly };
				_editor.TextChanged += EditorChanged;
			}
			_editNode = node;
			_editColumn = column;
			_editItem = item;
			_modified = false;
			_editor.Font = cell.Appearance.Font;
			_editor.Bounds = cell.Bounds;
			_editor.Leave += EditorLeave;
			Controls.Add(_editor);
			_editor.BringToFront();
			_editor.Focus();
			ShownEditor?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Commits a changed value (unless ValidatingEditor finds it invalid, which keeps the editor open) and closes the editor.</summary>
		public void CloseEditor() {
			if (_editor == null)
				return;
			if (_modified && !_editItem.ReadOnly) {
				BaseContainerValidateEditorEventArgs e = new BaseContainerValidateEditorEventArgs(EditorValue());
				ValidatingEditor?.Invoke(this, e);
				if (!e.Valid) {
					ShowError(e.ErrorText);
					return;
				}
				int i = ColumnIndex(_editColumn);
				if (i >= _editNode.Values.Length)
					Array.Resize(ref _editNode.Values, i + 1);
				_editNode.Values[i] = e.Value;
				RaiseCellValueChanged(_editNode, _editColumn, e.Value, true);
			}
			HideEditor();
		}

		/// <summary>Values are stored as the editor closes; nothing is left pending.</summary>
		public void EndCurrentEdit() {
		}

		object EditorValue() {
			ComboBox box = _editor as ComboBox;
			if (box == null)
				return _editor.Text;
			return box.SelectedIndex >= 0 ? box.SelectedItem : box.Text;
		}

		void EditorChanged(object sender, EventArgs e) {
			_modified = true;
			CellValueChanging?.Invoke(this, new CellValueChangedEventArgs { Node = _editNode, Column = _editColumn, Value = EditorValue(), ChangedByUser = true });
		}

		/// <summary>Focus gone elsewhere than this tree list closes the editor.</summary>
		void EditorLeave(object sender, EventArgs e) {
			BeginInvoke((Action)(() => {
				if (_editor == sender && !ContainsFocus)
					CloseEditor();
			}));
		}

		void ShowError(string text) {
			if (_error == null) {
				_error = new Label { ForeColor = Color.DarkRed, BackColor = Color.FromArgb(255, 255, 225), BorderStyle = BorderStyle.FixedSingle };
				Controls.Add(_error);
			}
			_error.Text = string.IsNullOrEmpty(text) ? "Invalid value." : text;
			int width = Math.Max(60, ClientSize.Width - 4);
			Size size = TextRenderer.MeasureText(_error.Text, _error.Font, new Size(width - 8, int.MaxValue), TextFormatFlags.WordBreak);
			_error.Size = new Size(Math.Min(width, size.Width + 8), size.Height + 6);
			_error.Location = new Point(2, _editor.Bottom + _error.Height < ClientSize.Height ? _editor.Bottom + 1 : Math.Max(0, _editor.Top - _error.Height - 1));
			_error.BringToFront();
			_editor.Focus();
		}

		/// <summary>Closes the editor without committing.</summary>
		void HideEditor() {
			if (_editor == null)
				return;
			Control editor = _editor;
			_editor = null;
			bool hadFocus = editor.ContainsFocus;
			if (_error != null) {
				Controls.Remove(_error);
				_error.Dispose();
				_error = null;
			}
			Controls.Remove(editor);
			editor.Dispose();
			_editNode = null;
			_editColumn = null;
			_editItem = null;
			if (hadFocus)
				Focus();
			Invalidate();
			HiddenEditor?.Invoke(this, EventArgs.Empty);
		}

		#endregion
	}

	/// <summary>The selected nodes: the focused one, as the tree list selects one node at a time.</summary>
	public class TreeListMultiSelection : IEnumerable<TreeListNode> {
		internal readonly List<TreeListNode> List = new List<TreeListNode>();

		public int Count {
			get { return List.Count; }
		}

		/// <summary>Null past the end.</summary>
		public TreeListNode this[int index] {
			get { return index >= 0 && index < List.Count ? List[index] : null; }
		}

		public bool Contains(TreeListNode node) {
			return List.Contains(node);
		}

		public IEnumerator<TreeListNode> GetEnumerator() {
			return ((IEnumerable<TreeListNode>)List.ToArray()).GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
