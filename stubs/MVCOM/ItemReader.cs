/*
 * Stands in for MVCOM's message parsing: fills a MessageItem from a MIME message (MimeKit; EML,
 * MHT, MBOX and the messages of the PST stand-in) or from an MSG file (MsgReader).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using MimeKit;
using MimeKit.Utils;
using MsgReader.Outlook;

namespace MVCOM {
	internal static class ItemReader {
		/// <summary>
		/// Submit time is the Date header, delivery time the date of the topmost Received header
		/// (else the Date). Every part except the text, HTML and RTF bodies is an attachment, so
		/// inline images with their content ids are among them.
		/// </summary>
		internal static MessageItem FromMime(MimeMessage m, string fileName, int fileType, string path, string entryID, int size) {
			MessageItem item = new MessageItem { mime = m, fileName = fileName, fileType = fileType, path = path, entryID = entryID, size = size };
			item.subject = m.Subject ?? "";
			MailboxAddress from = m.From.Mailboxes.FirstOrDefault() ?? m.Sender;
			if (from != null) {
				item.senderName = from.Name ?? "";
				item.senderAddress = from.Address ?? "";
			}
			_AddMailboxes(item.to, m.To);
			_AddMailboxes(item.cc, m.Cc);
			_AddMailboxes(item.bcc, m.Bcc);
			if (m.Date != DateTimeOffset.MinValue)
				item.submitTime = item.deliveryTime = m.Date.UtcDateTime;
			Header received = m.Headers.FirstOrDefault(h => h.Id == HeaderId.Received);
			DateTimeOffset date;
			if (received != null && DateUtils.TryParse(received.Value.Substring(received.Value.LastIndexOf(';') + 1), out date))
				item.deliveryTime = date.UtcDateTime;
			item.textBody = m.TextBody;
			item.htmlBody = m.HtmlBody;
			using (MemoryStream headers = new MemoryStream()) {
				m.Headers.WriteTo(headers);
				item.transportHeaders = System.Text.Encoding.UTF8.GetString(headers.ToArray());
			}
			foreach (MimeEntity entity in m.BodyParts) {
				TextPart text = entity as TextPart;
				if (text != null && !text.IsAttachment && (text.IsPlain || text.IsHtml || text.IsRichText)) {
					if (text.IsRichText && item.rtfBody == null)
						item.rtfBody = text.Text;
					continue;
				}
				AttachmentEntry att = new AttachmentEntry { CID = entity.ContentId };
				using (MemoryStream data = new MemoryStream()) {
					MessagePart message = entity as MessagePart;
					if (message != null) {
						message.Message.WriteTo(data);
						att.Name = message.Message.Subject;
						att.FileName = message.ContentDisposition?.FileName;
						att.Type = (int)AttachmentType.atByValue;
					} else {
						MimePart part = (MimePart)entity;
						part.Content?.DecodeTo(data);
						att.Name = att.FileName = part.FileName;
						att.Type = (int)AttachmentType.atByReference;
					}
					att.data = data.ToArray();
				}
				item.attachments.Add(att);
			}
			return item;
		}

		/// <summary>A file that MsgReader can't open as MSG is damaged (IOException).</summary>
		internal static MessageItem FromMsgFile(string fileName) {
			Storage.Message msg;
			try {
				msg = new Storage.Message(fileName);
			} catch (Exception ex) when (!(ex is IOException)) {
				throw new IOException("Not a readable MSG file: " + fileName, ex);
			}
			using (msg) {
				MessageItem item = new MessageItem { fileName = fileName, fileType = (int)MAPIFileType.acUnknownFile, size = (int)new FileInfo(fileName).Length };
				item.subject = msg.Subject ?? "";
				item.senderName = msg.Sender?.DisplayName ?? "";
				item.senderAddress = msg.Sender?.Email ?? "";
				foreach (Storage.Recipient r in msg.Recipients) {
					RecipientEntry entry = new RecipientEntry { Name = r.DisplayName ?? "", Address = r.Email ?? "", AddressType = r.AddressType == "EX" ? 1 : 0 };
					(r.Type == RecipientType.Cc ? item.cc : r.Type == RecipientType.Bcc ? item.bcc : item.to).Add(entry);
				}
				if (msg.SentOn.HasValue)
					item.submitTime = msg.SentOn.Value.UtcDateTime;
				if (msg.ReceivedOn.HasValue)
					item.deliveryTime = msg.ReceivedOn.Value.UtcDateTime;
				item.textBody = string.IsNullOrEmpty(msg.BodyText) ? null : msg.BodyText;
				item.htmlBody = string.IsNullOrEmpty(msg.BodyHtml) ? null : msg.BodyHtml;
				item.rtfBody = string.IsNullOrEmpty(msg.BodyRtf) ? null : msg.BodyRtf;
				item.transportHeaders = string.IsNullOrEmpty(msg.TransportMessageHeaders) ? null : msg.TransportMessageHeaders;
				foreach (object o in msg.Attachments) {
					Storage.Attachment a = o as Storage.Attachment;
					if (a != null) {
						item.attachments.Add(new AttachmentEntry { Name = a.FileName, FileName = a.FileName, CID = a.ContentId, data = a.Data ?? new byte[0],
							Type = a.OleAttachment ? (int)AttachmentType.atOLE : (int)AttachmentType.atByReference });
					} else {
						Storage.Message inner = (Storage.Message)o;
						using (MemoryStream data = new MemoryStream()) {
							inner.Save(data);
							item.attachments.Add(new AttachmentEntry { Name = inner.Subject, FileName = inner.FileName, data = data.ToArray(), Type = (int)AttachmentType.atByValue });
						}
					}
				}
				return item;
			}
		}

		private static void _AddMailboxes(List<RecipientEntry> list, InternetAddressList addresses) {
			foreach (MailboxAddress a in addresses.Mailboxes)
				list.Add(new RecipientEntry { Name = a.Name ?? "", Address = a.Address ?? "" });
		}
	}
}
