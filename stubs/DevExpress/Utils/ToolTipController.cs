/*
 * Stands in for DevExpress.Utils.ToolTipController (DevExpress, not available here). Attached to a control
 * (TreeList.ToolTipController), it asks GetActiveObjectInfo when the mouse rests on the control and shows
 * the returned SuperToolTip in a small popup near the cursor. With KeepWhileHovered the popup stays while
 * the mouse is on it, so a link in an item can be clicked: that raises HyperlinkClick, with ActiveObject
 * still the tip's Object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Text;
using DevExpress.Utils.Text.Internal;

namespace DevExpress.Utils {
	/// <summary>The tip always shows by the mouse cursor, the one anchor the program asks for.</summary>
	public enum ToolTipAnchor { Cursor }

	public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);
	public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

	public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs {
		internal ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point position) {
			SelectedControl = control;
			ControlMousePosition = position;
		}
		public Control SelectedControl { get; }
		public Point ControlMousePosition { get; }
		public ToolTipControlInfo Info { get; set; }
	}

	public class HyperlinkClickEventArgs : EventArgs {
		/// <summary>The href of the clicked link.</summary>
		public string Link { get; internal set; }
	}

	public class ToolTipController : Component {
		const int HoverDelay = 500, HideDelay = 600;

		readonly Timer _timer = new Timer { Interval = 100 };
		Control _control;
		Point _mouse;
		DateTime _lastMove, _objectLeft;
		bool _asked, _inside;
		TipControl _tip;

		public ToolTipController() {
			_timer.Tick += Tick;
		}
		public ToolTipController(IContainer container) : this() {
			container.Add(this);
		}

		public bool AllowHtmlText { get; set; }
		public bool KeepWhileHovered { get; set; }
		public ToolTipAnchor ToolTipAnchor { get; set; }
		/// <summary>The Object of the tip shown last.</summary>
		public object ActiveObject { get; private set; }

		public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
		public event HyperlinkClickEventHandler HyperlinkClick;

		internal void Attach(Control control) {
			_control = control;
			control.MouseMove += (s, e) => {
				if (e.Location == _mouse)
					return;
				_mouse = e.Location;
				_lastMove = DateTime.Now;
				_asked = false;
				_inside = true;
				_timer.Start();
			};
			control.MouseLeave += (s, e) => _inside = false;
			control.MouseDown += (s, e) => HideTip();
		}

		ToolTipControlInfo Ask(Point p) {
			ToolTipControllerGetActiveObjectInfoEventArgs e = new ToolTipControllerGetActiveObjectInfoEventArgs(_control, p);
			GetActiveObjectInfo?.Invoke(this, e);
			return e.Info;
		}

		/// <summary>Polls the mouse: shows a tip once it rests, hides it once the mouse has left the tip's object.</summary>
		void Tick(object sender, EventArgs e) {
			Point screen = Control.MousePosition;
			bool overControl = _inside && _control.IsHandleCreated && _control.Visible && _control.RectangleToScreen(_control.ClientRectangle).Contains(screen);
			if (_tip == null) {
				if (!overControl)
					_timer.Stop();
				else if (!_asked && (DateTime.Now - _lastMove).TotalMilliseconds >= HoverDelay) {
					_asked = true;
					ShowTip(Ask(_control.PointToClient(screen)), screen);
				}
				return;
			}
			if (KeepWhileHovered && _tip.RectangleToScreen(_tip.ClientRectangle).Contains(screen)) {
				_objectLeft = DateTime.MaxValue;
				return;
			}
			ToolTipControlInfo info = overControl ? Ask(_control.PointToClient(screen)) : null;
			if (info != null && info.Object == ActiveObject && info.SuperTip != null && info.SuperTip.Items.List.Count > 0) {
				_objectLeft = DateTime.MaxValue;
				return;
			}
			if (_objectLeft == DateTime.MaxValue)
				_objectLeft = DateTime.Now;
			if (!KeepWhileHovered || (DateTime.Now - _objectLeft).TotalMilliseconds >= HideDelay) {
				HideTip();
				_asked = false;
				_lastMove = DateTime.Now;
			}
		}

		void ShowTip(ToolTipControlInfo info, Point screen) {
			Form form = _control.FindForm();
			if (form == null || info == null || info.SuperTip == null || info.SuperTip.Items.List.Count == 0)
				return;
			ActiveObject = info.Object;
			_objectLeft = DateTime.MaxValue;
			_tip = new TipControl(this, info.SuperTip);
			Point p = form.PointToClient(screen);
			Size area = form.ClientSize;
			_tip.Location = new Point(Math.Max(0, Math.Min(p.X + 8, area.Width - _tip.Width)),
				p.Y + 12 + _tip.Height <= area.Height ? p.Y + 12 : Math.Max(0, p.Y - 4 - _tip.Height));
			form.Controls.Add(_tip);
			_tip.BringToFront();
		}

		void HideTip() {
			if (_tip == null)
				return;
			_tip.Parent?.Controls.Remove(_tip);
			_tip.Dispose();
			_tip = null;
		}

		void LinkClicked(string href) {
			HideTip();
			HyperlinkClick?.Invoke(this, new HyperlinkClickEventArgs { Link = href });
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				HideTip();
				_timer.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The popup, laid over the window's other controls (a window of its own would take the keyboard
		/// focus under Mono): title (bold, with its image), separators and items, one line each.
		/// </summary>
		class TipControl : Control {
			const int Pad = 6;
			readonly ToolTipController _owner;
			readonly List<Action<Graphics>> _paint = new List<Action<Graphics>>();
			readonly List<StringInfo> _lines = new List<StringInfo>();
			readonly Font _bold;

			public TipControl(ToolTipController owner, SuperToolTip tip) {
				_owner = owner;
				BackColor = Color.FromArgb(255, 255, 240);
				SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
				_bold = new Font(Font, FontStyle.Bold);
				int y = Pad, width = 0;
				foreach (ToolTipItem item in tip.Items.List) {
					if (item is ToolTipSeparatorItem) {
						int ly = y + 3;
						_paint.Add(g => g.DrawLine(Pens.Silver, Pad, ly, Width - Pad, ly));
						y += 7;
						continue;
					}
					ToolTipTitleItem title = item as ToolTipTitleItem;
					Image image = title?.ImageOptions.Image;
					int x = Pad, h = Font.Height + 2;
					if (image != null) {
						int iy = y;
						_paint.Add(g => g.DrawImage(image, Pad, iy, image.Width, image.Height));
						x += image.Width + 4;
						h = Math.Max(h, image.Height);
					}
					Font font = title != null ? _bold : Font;
					StringInfo line = StringInfo.Calc(item.Text, font, new Rectangle(x, y, 0, h), owner.AllowHtmlText);
					_lines.Add(line);
					_paint.Add(g => line.Draw(g, font, Color.Black));
					width = Math.Max(width, x + line.Width);
					y += h + 2;
				}
				ClientSize = new Size(Math.Min(width + Pad, 900), y + Pad - 2);
			}

			StringBlock LinkAt(Point p) {
				foreach (StringInfo line in _lines) {
					StringBlock b = line.BlockAt(p);
					if (b != null && b.Type == StringBlockType.Link)
						return b;
				}
				return null;
			}

			protected override void OnPaint(PaintEventArgs e) {
				e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
				foreach (Action<Graphics> paint in _paint)
					paint(e.Graphics);
			}

			protected override void OnMouseMove(MouseEventArgs e) {
				Cursor = LinkAt(e.Location) != null ? Cursors.Hand : Cursors.Default;
				base.OnMouseMove(e);
			}

			protected override void OnMouseClick(MouseEventArgs e) {
				StringBlock link = LinkAt(e.Location);
				if (link != null && e.Button == MouseButtons.Left)
					_owner._control.BeginInvoke((Action)(() => _owner.LinkClicked(link.Href)));
				base.OnMouseClick(e);
			}

			protected override void Dispose(bool disposing) {
				if (disposing)
					_bold.Dispose();
				base.Dispose(disposing);
			}
		}
	}
}
