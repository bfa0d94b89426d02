/*
 * Stands in for MVCOM's Broker2Class: reads one single-message file (EML, MHT, MHTML through
 * MimeKit, MSG through MsgReader) into an MVCOM MailItem.
 */
using System;

namespace MVCOM {
	public class Broker2Class : Broker2 {
		public MailItem ReadHeaderAsItem(string path) {
			throw new NotImplementedException();
		}

		public MailItem ReadItem(string path) {
			throw new NotImplementedException();
		}
	}
}
