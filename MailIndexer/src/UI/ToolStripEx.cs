/*
 * Takes focus when a mouse-activate message arrives and it is not already focused.
 */
using System.Windows.Forms;


namespace MailIndexer.UI
{
	public class ToolStripEx : ToolStrip
	{
		const int WM_MOUSEACTIVATE = 0x0021;

		public ToolStripEx()
			: base()
		{
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_MOUSEACTIVATE && CanFocus && !Focused)
				Focus();
			
			base.WndProc(ref m);
		}

	}
}
