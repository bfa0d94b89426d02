/*
 * Reads a mail container (PST, OST, MBOX) through MVCOM's container reader: it walks the folder
 * tree (CurrentFolder is a full folder path such as "\Inbox\Sub", the root is "\"), reads the
 * current folder's headers one by one from Reset, reads a message by entry id and counts the
 * messages of a folder (CountDir) and of the whole file (Count). Callers that share a reader
 * across threads lock SyncObj. Headers are built by MailItem's own header extraction.
 */
using System;
using System.IO;

namespace Zaltenor.Mail {
	public class MailReader {
		private static object _syncObj = new object();

		private MVCOM.Container _container;
		private string _path;
		private string _dateFormat;
		private string _folder = @"\";
		private string[] _entries;
		private int _next;
		private int _count = -1;

		private MailReader(string path, string dateFormat) {
			_path = path;
			_dateFormat = dateFormat;
		}

		public static object SyncObj {
			get { return _syncObj; }
		}

		/// <summary>Null when no reader can be made for the path; a damaged file throws when open is set.</summary>
		public static MailReader ReaderForPath(string path, bool open, string dateFormat) {
			MailReader reader;
			string errMessage = null;
			ReaderForPathEx(path, open, dateFormat, out reader, ref errMessage);
			return reader;
		}

		/// <summary>
		/// Makes a reader for a container file, opened at its root folder when open is set (an
		/// unreadable file then throws IOException). False, with the reason in errMessage, when the
		/// file does not exist.
		/// </summary>
		public static bool ReaderForPathEx(string path, bool open, string dateFormat, out MailReader reader, ref string errMessage) {
			reader = null;
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
				errMessage = Localizer.MailManager_UnableToReadFile + " \"" + path + "\": the file does not exist.";
				return false;
			}
			MailReader r = new MailReader(path, dateFormat);
			if (open)
				r.Open(new MailContainerPath(path));
			reader = r;
			return true;
		}

		/// <summary>Builds a header from a reader's item the way MailItem does.</summary>
		public static MailHeader _ExtractHeader(MVCOM.MailItem mail, string dateFormat) {
			MailItem item = new MailItem(mail);
			item._dateFormat = dateFormat;
			return item.Header;
		}

		/// <summary>Opens the container file of the path (closing another one) and goes to its folder.</summary>
		public void Open(MailContainerPath path) {
			if (_container != null && path.FilePath != _path)
				Close();
			_path = path.FilePath;
			if (_container == null) {
				MVCOM.Container container = new MVCOM.ContainerClass();
				container.Open(_path);
				_container = container;
				_count = -1;
			}
			ChangeFolder(path.Folder);
		}

		public void Close() {
			if (_container != null) {
				_container.Close();
				_container = null;
			}
			_entries = null;
		}

		/// <summary>The messages of the whole file.</summary>
		public int Count {
			get {
				if (_count < 0)
					_count = (int)_CountTree(@"\");
				return _count;
			}
		}

		/// <summary>The messages directly in the current folder.</summary>
		public long CountDir {
			get { return _container.GetEntryIDs(_folder).Length; }
		}

		public string CurrentFolder {
			get { return _folder; }
		}

		public bool HasSubfolders() {
			return GetFolders().Length > 0;
		}

		/// <summary>The names of the current folder's subfolders.</summary>
		public string[] GetFolders() {
			return _container.GetFolders(_folder);
		}

		/// <summary>Takes a subfolder name of the current folder or a full folder path, and resets.</summary>
		public void ChangeFolder(string folder) {
			if (string.IsNullOrEmpty(folder) || folder.StartsWith(@"\"))
				_folder = string.IsNullOrEmpty(folder) ? @"\" : folder;
			else
				_folder = MailContainerPath.CombinePath(_folder, folder);
			Reset();
		}

		public void Reset() {
			_entries = _container.GetEntryIDs(_folder);
			_next = 0;
		}

		/// <summary>
		/// The next header of the current folder, null after the last. A message whose header can't
		/// be read still gives its link (file, entry id, format), so that the caller's ReadItem
		/// reports it and the walk goes on.
		/// </summary>
		public MailHeader ReadNextHeader() {
			if (_entries == null)
				Reset();
			if (_next >= _entries.Length)
				return null;
			string entryId = _entries[_next++];
			try {
				return _ExtractHeader(_container.ReadHeaderAsItem(entryId), _dateFormat);
			}
			catch (Exception) {
				MailHeader link = new MailHeader(_dateFormat);
				link.SourcePath = _path;
				link.EntryId = entryId;
				link.SourceFormat = Helper.IsMailContainer(_path) ? Helper.GetFileTypeByExtension(_path) : MailFileFormat.MBOX;
				return link;
			}
		}

		public MailItem ReadItem(string entryId) {
			MailItem item = new MailItem(_container.ReadItem(entryId));
			item._dateFormat = _dateFormat;
			return item;
		}

		private long _CountTree(string folder) {
			long count = _container.GetEntryIDs(folder).Length;
			foreach (string sub in _container.GetFolders(folder))
				count += _CountTree(MailContainerPath.CombinePath(folder, sub));
			return count;
		}
	}
}
