/*
 * What a mail manager offers: loading one message by link or by path and entry id, collecting the
 * headers of files or links into a caller's collection with progress and failure events, walking
 * a list of links, and searching.
 */
using System;
using System.Collections.Generic;
using Zaltenor.Toys;

namespace Zaltenor.Mail {
	public interface IMailManager {
		event EventHandler<ProgressStatusEventArgs> ProgressStep;
		event EventHandler<ProgressExceptionEventArgs> ProgressException;

		MailItem LoadMail(MailLink link);
		MailItem LoadMail(string sourcePath, string entryId, MailFileFormat sourceFormat);
		MailItem LoadMailUnsafe(MailLink link);
		MailItem LoadMailUnsafe(string sourcePath, string entryId, MailFileFormat sourceFormat);
		long CollectHeaders(IEnumerable<string> paths, ICollection<MailHeader> to);
		long CollectHeaders(IEnumerable<MailLink> links, ICollection<MailHeader> to);
		IMailEnumerator EnumerateMails(MailLink[] array);
		long SearchMails(string[] paths, string regex, SearchOptions options, ICollection<MailHeader> to);
	}
}
