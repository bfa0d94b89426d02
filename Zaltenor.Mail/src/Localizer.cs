/*
 * The library's user-interface strings in plain English: error messages, progress captions and the
 * captions of the header and link controls.
 */
namespace Zaltenor.Mail {
	/// <summary>
	/// Each member is a static field rather than a constant, so code can assign another text to any
	/// of them at run time, and later reads get the new value.
	/// </summary>
	public static class Localizer {
		public static string Error_CantSaveAttachment = "Can't save the attachment";
		public static string Error_CantSaveBody = "Can't save the message body.";
		public static string Error_CantSaveMail = "Can't save the message.";
		public static string Error_CantSaveEMLMail = "Can't save the message as EML.";
		/// <summary>
		/// MailManager throws this in a WarningException when CollectHeaders is called while
		/// another collection is still running.
		/// </summary>
		public static string MailManager_WarningBusy = "The mail manager is busy; try again when the current job has finished.";
		/// <summary>
		/// This is the progress text of the one event raised before any file is read;
		/// ProgressCaption replaces it for the per-header events.
		/// </summary>
		public static string MailManager_PrepareCaption = "Preparing...";
		public static string MailManager_ProgressCaption = "Reading message headers...";
		/// <summary>
		/// MailManager adds a space and the file path to this text when an IOException becomes an
		/// ErrorException.
		/// </summary>
		public static string MailManager_UnableToReadFile = "Unable to read the file";
		public static string MailManager_FileIsDamaged = "The file may be damaged.";
		public static string MailManager_RepairPST = "To repair the file with a repair tool,";
		public static string MailManager_ClickHere = "click here.";
		public static string Control_HeaderInfo_Subject = "Subject:";
		public static string Control_HeaderInfo_From = "From:";
		public static string Control_HeaderInfo_To = "To:";
		public static string Control_HeaderInfo_CC = "CC:";
		public static string Control_HeaderInfo_BCC = "BCC:";
		public static string Control_HeaderInfo_InternalPath = "Folder:";
		public static string Control_HeaderInfo_DeliveryTime = "Delivered:";
		public static string Control_HeaderInfo_SubmitTime = "Sent:";
		public static string Control_LinkInfo_Path = "Path:";
		public static string Control_LinkInfo_EntryId = "Entry ID:";
		public static string Control_LinkInfo_Format = "Format:";
		public static string Control_LinkInfo_FileSize = "File size:";
	}
}
