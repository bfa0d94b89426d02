/*
 * Stands in for MVCOM's mail item objects: MessageItem is the MailItem that every reader of this
 * stand-in fills (see ItemReader), with its recipients, attachments and the one extended property
 * it carries, the transport message headers. Times are kept in UTC and given as
 * "DD MM YYYY hh mm ss", or empty when unknown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;

using HtmlAgilityPack;
using MimeKit;
using MimeKit.Text;

namespace MVCOM {
	internal class MessageItem : MailItem {
		internal string entryID = "", subject = "", senderName = "", senderAddress = "", fileName = "", path = "";
		internal int fileType, size;
		internal DateTime deliveryTime = DateTime.MinValue, submitTime = DateTime.MinValue;
		internal List<RecipientEntry> to = new List<RecipientEntry>(), cc = new List<RecipientEntry>(), bcc = new List<RecipientEntry>();
		internal string textBody, htmlBody, rtfBody, transportHeaders;
		internal List<AttachmentEntry> attachments = new List<AttachmentEntry>();
		/// <summary>The message as MIME when it was read as MIME; null for an MSG file, which Save copies.</summary>
		internal MimeMessage mime;

		public string EntryID { get { return entryID; } }
		public string Subject { get { return subject; } }
		public string SenderName { get { return senderName; } }
		public string SenderAddress { get { return senderAddress; } }
		public int SenderAddressType { get { return 0; } }
		public string FileName { get { return fileName; } }
		public int FileType { get { return fileType; } }
		public string Path { get { return path; } }
		public string DeliveryTime { get { return _FormatTime(deliveryTime); } }
		public string SubmitTime { get { return _FormatTime(submitTime); } }
		public int Size { get { return size; } }
		public bool HasAttachments { get { return attachments.Count > 0; } }
		public Recipients To { get { return new RecipientList(to); } }
		public Recipients CC { get { return new RecipientList(cc); } }
		public Recipients BCC { get { return new RecipientList(bcc); } }
		public MailProperties Properties { get { return new PropertyList(transportHeaders); } }
		public Attachments Attachments { get { return new AttachmentList(attachments); } }

		public int GetProperBodyType() {
			return htmlBody != null ? (int)BodyType.btHTML : rtfBody != null ? 1 : (int)BodyType.btText;
		}

		public string GetBody(BodyType bodyType) {
			return GetBody((int)bodyType);
		}

		/// <summary>
		/// Text comes from the HTML body when the message has none, and HTML from the text; an
		/// absent RTF body is empty.
		/// </summary>
		public string GetBody(int bodyType) {
			switch (bodyType) {
				case (int)BodyType.btHTML: return htmlBody ?? (textBody == null ? "" : new TextToHtml().Convert(textBody));
				case 1: return rtfBody ?? "";
				default: return textBody ?? (htmlBody == null ? "" : _HtmlToText(htmlBody));
			}
		}

		public void ExportBody(int bodyType, string path) {
			File.WriteAllText(path, GetBody(bodyType), Encoding.UTF8);
		}

		public void Save(string path) {
			if (mime != null)
				mime.WriteTo(path);
			else
				File.Copy(fileName, path, true);
		}

		public void SaveToEML(string path) {
			(mime ?? _BuildMime()).WriteTo(path);
		}

		private static string _FormatTime(DateTime time) {
			return time == DateTime.MinValue ? "" : time.ToString("dd MM yyyy HH mm ss", CultureInfo.InvariantCulture);
		}

		private static string _HtmlToText(string html) {
			HtmlDocument doc = new HtmlDocument();
			doc.LoadHtml(html);
			foreach (HtmlNode node in doc.DocumentNode.Descendants("script").Concat(doc.DocumentNode.Descendants("style")).ToList())
				node.Remove();
			return HtmlEntity.DeEntitize(doc.DocumentNode.InnerText).Trim();
		}

		/// <summary>Builds MIME from the fields, for a message that was not read as MIME (MSG).</summary>
		private MimeMessage _BuildMime() {
			MimeMessage m = new MimeMessage();
			m.From.Add(new MailboxAddress(senderName, senderAddress));
			foreach (RecipientEntry r in to)
				m.To.Add(new MailboxAddress(r.Name, r.Address));
			foreach (RecipientEntry r in cc)
				m.Cc.Add(new MailboxAddress(r.Name, r.Address));
			foreach (RecipientEntry r in bcc)
				m.Bcc.Add(new MailboxAddress(r.Name, r.Address));
			m.Subject = subject;
			if (submitTime != DateTime.MinValue)
				m.Date = new DateTimeOffset(submitTime, TimeSpan.Zero);
			BodyBuilder b = new BodyBuilder { TextBody = textBody, HtmlBody = htmlBody };
			foreach (AttachmentEntry a in attachments) {
				string name = a.FileName ?? a.Name ?? "Attachment";
				MimeEntity e = (a.CID != null && htmlBody != null) ? b.LinkedResources.Add(name, a.data) : b.Attachments.Add(name, a.data);
				if (a.CID != null)
					e.ContentId = a.CID;
			}
			m.Body = b.ToMessageBody();
			return m;
		}
	}

	internal class RecipientEntry : RecipientItem {
		public string Name { get; set; }
		public string Address { get; set; }
		public int AddressType { get; set; }
	}

	internal class AttachmentEntry : AttachmentItem {
		internal byte[] data;
		public string Name { get; set; }
		public string FileName { get; set; }
		public int Type { get; set; }
		public int Size { get { return data.Length; } }
		public string CID { get; set; }
		// As from COM: a missing Content-ID reads as an empty string, not null.
		string AttachmentItem.CID { get { return CID ?? ""; } }

		public void Save(string path) {
			File.WriteAllBytes(path, data);
		}
	}

	internal class PropertyEntry : IMailProperty {
		public int Id { get { return 1; } }
		public int ParentId { get { return 0; } }
		public int MAPITag { get { return (int)PropTags.Transp_Message_Headers; } }
		public string Name { get { return "PR_TRANSPORT_MESSAGE_HEADERS"; } }
		public string Value { get; set; }
	}

	internal class RecipientList : Recipients {
		private List<RecipientEntry> list;
		internal RecipientList(List<RecipientEntry> list) { this.list = list; }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	internal class AttachmentList : Attachments {
		private List<AttachmentEntry> list;
		internal AttachmentList(List<AttachmentEntry> list) { this.list = list; }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>The extended properties: only the transport message headers, when the message has them.</summary>
	internal class PropertyList : MailProperties {
		private List<IMailProperty> list = new List<IMailProperty>();

		internal PropertyList(string transportHeaders) {
			if (transportHeaders != null)
				list.Add(new PropertyEntry { Value = transportHeaders });
		}

		public IMailProperty ItemByTag(PropTags tag) {
			return list.Find(p => p.MAPITag == (int)tag);
		}

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}
}
