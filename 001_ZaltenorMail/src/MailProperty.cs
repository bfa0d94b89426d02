/*
 * One extended (MAPI) property of a message, copied out of the reader: its id, the id of its
 * parent, its MAPI tag, its name and its value as text.
 */
namespace Zaltenor.Mail {
	public class MailProperty {
		public MailProperty(int id, int parentId, int mapiTag, string name, string value) {
			Id = id;
			ParentId = parentId;
			MAPITag = mapiTag;
			Name = name;
			Value = value;
		}

		public int Id { get; private set; }
		public int ParentId { get; private set; }
		public int MAPITag { get; private set; }
		public string Name { get; private set; }
		public string Value { get; private set; }
	}
}
