/*
 * Points at one message: the mail file it lives in, its entry id inside a container (empty for a
 * single-message file) and the file's format.
 */
namespace Zaltenor.Mail {
	public class MailLink {
		public string SourcePath { get; set; }
		public string EntryId { get; set; }
		public MailFileFormat SourceFormat { get; set; }
	}
}
