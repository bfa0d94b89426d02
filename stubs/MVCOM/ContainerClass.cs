/*
 * Stands in for MVCOM's container reader: opens an MBOX file (MimeKit's mbox parser) or a PST/OST
 * file (the ZIP stand-in format) and reads its folders and messages by entry id.
 */
using System;

namespace MVCOM {
	public class ContainerClass : Container {
		public ContainerClass() {
		}

		public void Open(string path) {
			throw new NotImplementedException();
		}

		public void Close() {
			throw new NotImplementedException();
		}

		public string[] GetFolders(string folderPath) {
			throw new NotImplementedException();
		}

		public string[] GetEntryIDs(string folderPath) {
			throw new NotImplementedException();
		}

		public MailItem ReadHeaderAsItem(string entryID) {
			throw new NotImplementedException();
		}

		public MailItem ReadItem(string entryID) {
			throw new NotImplementedException();
		}
	}
}
