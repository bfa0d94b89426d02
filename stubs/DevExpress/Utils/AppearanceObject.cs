/*
 * Stands in for DevExpress.Utils.AppearanceObject (DevExpress, not available here): the font and colours
 * a tree-list cell is drawn with. An unset colour is Color.Empty and leaves the colour under it in place.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils {
	public class AppearanceObject {
		Font _font;

		public Font Font {
			get { return _font ?? Control.DefaultFont; }
			set { _font = value; }
		}
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }

		/// <summary>Lays what is set here over another appearance.</summary>
		internal void ApplyTo(AppearanceObject target) {
			if (_font != null)
				target.Font = _font;
			if (!BackColor.IsEmpty)
				target.BackColor = BackColor;
			if (!ForeColor.IsEmpty)
				target.ForeColor = ForeColor;
		}
	}
}
