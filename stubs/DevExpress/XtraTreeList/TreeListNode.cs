/*
 * Stands in for DevExpress.XtraTreeList.Nodes.TreeListNode and TreeListNodes (DevExpress, not available
 * here): a tree-list row with one value per column, its child nodes, images, expanded state and Tag.
 * Selecting a node focuses it (the tree list selects one node at a time); a TreeListNodes removes only
 * its own child nodes, while TreeList.DeleteNode takes a node out wherever it sits.
 */
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraTreeList.Nodes {
	public class TreeListNode {
		internal readonly TreeList Tree;
		internal object[] Values;
		bool _expanded;

		internal TreeListNode(TreeList tree, TreeListNode parent, object[] values) {
			Tree = tree;
			ParentNode = parent;
			Values = values;
			Nodes = new TreeListNodes(tree);
		}

		public TreeListNodes Nodes { get; }
		public TreeListNode ParentNode { get; internal set; }
		public int ImageIndex { get; set; } = -1;
		public int SelectImageIndex { get; set; } = -1;
		public object Tag { get; set; }

		public bool Expanded {
			get { return _expanded; }
			set {
				_expanded = value;
				Tree.Invalidate();
			}
		}

		public bool Selected {
			get { return Tree.Selection.Contains(this); }
			set {
				if (value)
					Tree.FocusedNode = this;
				else
					Tree.Selection.List.Remove(this);
				Tree.Invalidate();
			}
		}

		public bool Focused {
			get { return Tree.FocusedNode == this; }
		}

		/// <summary>The value in a column, given as its index or the column itself.</summary>
		public object this[object column] {
			get {
				int i = Tree.ColumnIndex(column);
				return i >= 0 && i < Values.Length ? Values[i] : null;
			}
		}

		public void SetValue(object column, object value) {
			int i = Tree.ColumnIndex(column);
			if (i >= Values.Length)
				System.Array.Resize(ref Values, i + 1);
			Values[i] = value;
			Tree.RaiseCellValueChanged(this, Tree.Columns[i], value, false);
			Tree.Invalidate();
		}

		internal int Level {
			get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
		}

		internal bool IsInside(TreeListNode ancestor) {
			for (TreeListNode n = this; n != null; n = n.ParentNode)
				if (n == ancestor)
					return true;
			return false;
		}
	}

	public class TreeListNodes : IEnumerable<TreeListNode> {
		readonly TreeList _tree;
		internal readonly List<TreeListNode> List = new List<TreeListNode>();

		internal TreeListNodes(TreeList tree) {
			_tree = tree;
		}

		/// <summary>Null past the end.</summary>
		public TreeListNode this[int index] {
			get { return index >= 0 && index < List.Count ? List[index] : null; }
		}

		/// <summary>Removes the node if it is one of this collection's own; a deeper node stays.</summary>
		public void Remove(TreeListNode node) {
			if (List.Contains(node))
				_tree.DeleteNode(node);
		}

		public void Clear() {
			foreach (TreeListNode node in List.ToArray())
				_tree.DeleteNode(node);
		}

		public IEnumerator<TreeListNode> GetEnumerator() {
			return List.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
