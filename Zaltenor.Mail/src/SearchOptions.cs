/*
 * Options of IMailManager.SearchMails; the search itself does nothing yet, so there are none.
 */
namespace Zaltenor.Mail {
	public class SearchOptions {
	}
}
