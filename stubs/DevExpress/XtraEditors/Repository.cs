/*
 * Stands in for the DevExpress.XtraEditors repository items and editor pieces the program uses
 * (DevExpress, not available here). A repository item describes a tree-list cell's editor: TreeList opens
 * a TextBox for a text or button edit and a ComboBox holding Items for a combo box. GetAllowHtmlDraw makes
 * the cell lay its links out (see StringInfo); CreateViewInfo gives the object that holds that layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Repository {
	public class RepositoryItem : ISupportInitialize {
		public string Name { get; set; }
		public bool AutoHeight { get; set; } = true;
		public bool ReadOnly { get; set; }
		public object Tag { get; set; }

		public virtual DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo() {
			return new DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo(this);
		}

		protected virtual bool GetAllowHtmlDraw() {
			return false;
		}

		internal bool AllowHtmlDraw {
			get { return GetAllowHtmlDraw(); }
		}

		public void BeginInit() {
		}
		public void EndInit() {
		}
	}

	public class RepositoryItemTextEdit : RepositoryItem {
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit {
		public RepositoryItemButtonEdit() {
			CreateDefaultButton();
		}

		/// <summary>Kept for the designer's code; the stand-in draws no editor buttons.</summary>
		public List<EditorButton> Buttons { get; } = new List<EditorButton>();
		/// <summary>HideTextEditor makes a combo box a drop-down list.</summary>
		public TextEditStyles TextEditStyle { get; set; }

		public virtual void CreateDefaultButton() {
			Buttons.Add(new EditorButton());
		}

		public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo() {
			return new DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo(this);
		}
	}

	public class RepositoryItemComboBox : RepositoryItemButtonEdit {
		public List<object> Items { get; } = new List<object>();
	}
}

namespace DevExpress.XtraEditors.Controls {
	public enum ButtonPredefines { Ellipsis, Combo }
	public enum TextEditStyles { Standard, HideTextEditor }

	public class EditorButton {
		public EditorButton() : this(ButtonPredefines.Ellipsis) {
		}
		public EditorButton(ButtonPredefines kind) {
		}
	}

	public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

	public class BaseContainerValidateEditorEventArgs : EventArgs {
		internal BaseContainerValidateEditorEventArgs(object value) {
			Value = value;
		}
		public object Value { get; set; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; }
	}
}

namespace DevExpress.XtraEditors.ViewInfo {
	/// <summary>A cell's laid-out text (StringInfo, in the tree list's coordinates) and its mouse cursor.</summary>
	public class BaseEditViewInfo {
		public BaseEditViewInfo(RepositoryItem item) {
		}
		public StringInfo StringInfo { get; internal set; }

		public virtual Cursor GetMouseCursor(Point point) {
			return Cursors.Default;
		}
	}

	public class ButtonEditViewInfo : BaseEditViewInfo {
		public ButtonEditViewInfo(RepositoryItem item) : base(item) {
		}
	}
}
