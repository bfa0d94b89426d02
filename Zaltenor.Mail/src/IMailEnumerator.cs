/*
 * Walks a list of messages, loading each one in turn; Count is the number of messages in the list.
 */
using System.Collections.Generic;

namespace Zaltenor.Mail {
	public interface IMailEnumerator: IEnumerator<MailItem>, IEnumerable<MailItem> {
		int Count { get; }
	}
}
