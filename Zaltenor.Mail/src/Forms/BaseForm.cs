/*
 * The plain base form of the program's dialogs.
 */
using System.Windows.Forms;

namespace Zaltenor.Forms {
	public class BaseForm: Form {
		public BaseForm() {
		}
	}
}
