/*
 * One extended (MAPI) property of a message, made from what the reader gives for it (its id, the
 * id of its parent, its MAPI tag, its name and its value as text); no caller reads these back.
 */
namespace Zaltenor.Mail {
	public class MailProperty {
		public MailProperty(int id, int parentId, int mapiTag, string name, string value) {
		}
	}
}
