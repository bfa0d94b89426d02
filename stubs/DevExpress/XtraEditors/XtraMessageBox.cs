/*
 * Stands in for DevExpress.XtraEditors.XtraMessageBox (DevExpress, not available here): the standard
 * Windows Forms message box.
 */
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
	public static class XtraMessageBox {
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
			return MessageBox.Show(text, caption, buttons, icon);
		}
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
