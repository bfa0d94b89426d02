/*
 * Stands in for the COM library MVCOM (its interop assembly): the interfaces and enums that the
 * mail library calls, with the same names and codes. Mail files are read through MimeKit and
 * MsgReader (see Broker2Class and ContainerClass).
 */
using System.Collections;

namespace MVCOM {
	public enum PropTags {
		Transp_Message_Headers = 0x007D001F,
		TransportMessageHeaders = 0x007D001F
	}

	public enum BodyType {
		btText = 0,
		btHTML = 2,
		HTML = 2
	}

	public enum AttachmentType {
		atByReference = 0,
		atEmbeddedMessage = 2,
		atByValue = 3,
		atOLE = 4
	}

	public enum MAPIFileType {
		acOutlookData = 0,
		acUnknownFile = 1,
		acInternetMail = 2,
		acMBOX = 4
	}

	public interface Library {
		void SetLicenseInfo(string login, string serial);
		string DateFormat { get; set; }
		string TimeFormat { get; set; }
		bool UseMAPIIfPossible { get; set; }
	}

	public interface Container {
		void Open(string path);
		void Close();
		string[] GetFolders(string folderPath);
		string[] GetEntryIDs(string folderPath);
		MailItem ReadHeaderAsItem(string entryID);
		MailItem ReadItem(string entryID);
	}

	public interface MailItem {
		string EntryID { get; }
		string Subject { get; }
		string SenderName { get; }
		string SenderAddress { get; }
		int SenderAddressType { get; }
		string FileName { get; }
		int FileType { get; }
		string Path { get; }
		string DeliveryTime { get; }
		string SubmitTime { get; }
		int Size { get; }
		bool HasAttachments { get; }
		Recipients To { get; }
		Recipients CC { get; }
		Recipients BCC { get; }
		MailProperties Properties { get; }
		Attachments Attachments { get; }
		int GetProperBodyType();
		string GetBody(int bodyType);
		string GetBody(BodyType bodyType);
		void ExportBody(int bodyType, string path);
		void Save(string path);
		void SaveToEML(string path);
	}

	public interface Recipients : IEnumerable {
	}

	public interface RecipientItem {
		string Name { get; }
		string Address { get; }
		int AddressType { get; }
	}

	public interface Attachments : IEnumerable {
	}

	public interface AttachmentItem {
		string Name { get; }
		string FileName { get; }
		int Type { get; }
		int Size { get; }
		string CID { get; }
		void Save(string path);
	}

	public interface MailProperties : IEnumerable {
		IMailProperty ItemByTag(PropTags tag);
	}

	public interface IMailProperty {
		int Id { get; }
		int ParentId { get; }
		int MAPITag { get; }
		string Name { get; }
		string Value { get; }
	}
}
