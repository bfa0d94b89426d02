/*
 * Stands in for Independentsoft.Pst (a commercial PST reader) on the project's plain PST format: a
 * ZIP archive whose entries "Folder/Sub/name.eml" are the messages of mail folder \Folder\Sub. Only
 * the members that the program calls: the file, its folders, their items, recipients and
 * attachments.
 */
using System;
using System.Collections.Generic;

namespace Independentsoft.Pst {
	public enum RecipientType {
		To,
		Cc,
		Bcc
	}

	public class PstFile : IDisposable {
		public PstFile(string path) {
			throw new NotImplementedException();
		}

		public Folder MailboxRoot { get; private set; }

		public void Dispose() {
		}
	}

	public class Folder {
		public long Id { get; private set; }

		public long ParentId { get; private set; }

		public string DisplayName { get; private set; }

		public int ItemCount { get; private set; }

		public int ChildrenCount { get; private set; }

		public IList<Folder> GetFolders(bool recursive) {
			throw new NotImplementedException();
		}

		public IList<Item> GetItems(int start, int end) {
			throw new NotImplementedException();
		}
	}

	public class Item {
		public string MessageClass { get; private set; }

		public byte[] EntryId { get; private set; }

		public string Subject { get; private set; }

		public string Body { get; private set; }

		public string BodyHtmlText { get; private set; }

		public string SenderName { get; private set; }

		public string SenderEmailAddress { get; private set; }

		public DateTime ClientSubmitTime { get; private set; }

		public DateTime MessageDeliveryTime { get; private set; }

		public IList<Recipient> Recipients { get; private set; }

		public IList<Attachment> Attachments { get; private set; }
	}

	public class Recipient {
		public RecipientType RecipientType { get; private set; }

		public string DisplayName { get; private set; }

		public string SmtpAddress { get; private set; }
	}

	public class Attachment {
		public string ContentId { get; private set; }

		public string FileName { get; private set; }

		public string DisplayName { get; private set; }

		public byte[] Data { get; private set; }
	}
}
