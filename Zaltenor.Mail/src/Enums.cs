/*
 * The library's enumerations: mail file formats, address kinds, body formats (valued as the
 * reader's body codes) and attachment kinds.
 */
namespace Zaltenor.Mail {
	public enum MailFileFormat { PST, OST, MBOX, EML, MSG, MHT, MHTML }

	public enum MailAddressType { SMTP, Exchange }

	public enum BodyType { Text = 0, RTF = 1, HTML = 2 }

	public enum AttachmentType { OLE, Message, Embedded, Data }
}
