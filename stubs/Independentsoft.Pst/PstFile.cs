/*
 * Stands in for Independentsoft.Pst (a commercial PST reader) on the project's plain PST format,
 * which MVCOM's stand-in reads as well (MVCOM.PstArchive walks the ZIP archive for both, so a
 * message has the same entry id through either). Only the members that the program calls: the
 * file, its folders, their items of class "IPM.Note", recipients and attachments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MVCOM;

namespace Independentsoft.Pst {
	public enum RecipientType {
		To,
		Cc,
		Bcc
	}

	public class PstFile : IDisposable {
		private PstArchive archive;

		/// <summary>IOException when the file can't be read or isn't a valid archive.</summary>
		public PstFile(string path) {
			archive = new PstArchive(path);
			MailboxRoot = new Folder(archive, "\\", 0);
		}

		/// <summary>The root folder "\"; folder ids are 1 for the root, then in archive order.</summary>
		public Folder MailboxRoot { get; private set; }

		public void Dispose() {
			archive.Dispose();
		}
	}

	public class Folder {
		private PstArchive archive;
		private string path;

		internal Folder(PstArchive archive, string path, long parentId) {
			this.archive = archive;
			this.path = path;
			Id = archive.Folders.IndexOf(path) + 1;
			ParentId = parentId;
			DisplayName = path.Substring(path.LastIndexOf('\\') + 1);
			ItemCount = ChildrenCount = archive.GetMessages(path).Count;
		}

		public long Id { get; private set; }

		public long ParentId { get; private set; }

		public string DisplayName { get; private set; }

		public int ItemCount { get; private set; }

		/// <summary>The count of items (messages) in the folder, which GetItems pages through.</summary>
		public int ChildrenCount { get; private set; }

		/// <summary>Recursive: every folder below, each followed by its own subfolders.</summary>
		public IList<Folder> GetFolders(bool recursive) {
			List<Folder> list = new List<Folder>();
			foreach (string name in archive.GetSubfolders(path)) {
				Folder sub = new Folder(archive, (path == "\\" ? "" : path) + "\\" + name, Id);
				list.Add(sub);
				if (recursive)
					list.AddRange(sub.GetFolders(true));
			}
			return list;
		}

		/// <summary>The items from index start up to end, end excluded (callers page by 100).</summary>
		public IList<Item> GetItems(int start, int end) {
			IList<string> messages = archive.GetMessages(path);
			List<Item> list = new List<Item>();
			for (int i = start; i < Math.Min(end, messages.Count); i++)
				list.Add(new Item(messages[i], archive.ReadMessage(messages[i])));
			return list;
		}
	}

	public class Item {
		internal Item(string entryName, MessageItem m) {
			MessageClass = "IPM.Note";
			EntryId = Encoding.UTF8.GetBytes(entryName);
			Subject = m.subject;
			Body = m.GetBody(0);
			BodyHtmlText = m.htmlBody;
			SenderName = m.senderName;
			SenderEmailAddress = m.senderAddress;
			ClientSubmitTime = DateTime.SpecifyKind(m.submitTime, DateTimeKind.Utc);
			MessageDeliveryTime = DateTime.SpecifyKind(m.deliveryTime, DateTimeKind.Utc);
			Recipients = m.to.Select(r => new Recipient(RecipientType.To, r))
				.Concat(m.cc.Select(r => new Recipient(RecipientType.Cc, r)))
				.Concat(m.bcc.Select(r => new Recipient(RecipientType.Bcc, r))).ToList();
			Attachments = m.attachments.Select(a => new Attachment(a)).ToList();
		}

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
		internal Recipient(RecipientType type, RecipientItem r) {
			RecipientType = type;
			DisplayName = r.Name;
			SmtpAddress = r.Address;
		}

		public RecipientType RecipientType { get; private set; }

		public string DisplayName { get; private set; }

		public string SmtpAddress { get; private set; }
	}

	public class Attachment {
		internal Attachment(AttachmentEntry a) {
			ContentId = a.CID;
			FileName = a.FileName;
			DisplayName = a.Name;
			Data = a.data;
		}

		public string ContentId { get; private set; }

		public string FileName { get; private set; }

		public string DisplayName { get; private set; }

		public byte[] Data { get; private set; }
	}
}
