/*
 * Stands in for the PST/OST store of both MVCOM and Independentsoft.Pst: the project's plain format,
 * a ZIP archive whose entries "Folder/Sub/name.eml" are the messages of mail folder \Folder\Sub
 * (entries at the root are in "\"). A message's entry id is the UTF-8 bytes of its entry's full
 * name, written as a string in upper-case hex. Both stand-ins walk the archive through this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

using MimeKit;

namespace MVCOM {
	internal class PstArchive : IDisposable {
		private ZipArchive zip;
		private Dictionary<string, List<string>> subfolders = new Dictionary<string, List<string>>();
		private Dictionary<string, List<string>> messages = new Dictionary<string, List<string>>();
		internal readonly string FileName;
		/// <summary>Every folder path, each after its parent, in the order the archive first names them.</summary>
		internal readonly List<string> Folders = new List<string>();

		/// <summary>A file that isn't a valid ZIP archive is damaged (IOException).</summary>
		internal PstArchive(string fileName) {
			FileName = fileName;
			FileStream stream = File.OpenRead(fileName);
			try {
				zip = new ZipArchive(stream, ZipArchiveMode.Read);
			} catch (InvalidDataException ex) {
				stream.Dispose();
				throw new IOException("Damaged mail file: " + fileName, ex);
			}
			_AddFolder("\\");
			foreach (ZipArchiveEntry entry in zip.Entries) {
				string folder = FolderOf(entry.FullName);
				_AddFolder(folder);
				if (entry.FullName.EndsWith(".eml", StringComparison.OrdinalIgnoreCase))
					messages[folder].Add(entry.FullName);
			}
		}

		/// <summary>Names of the direct subfolders; none for a folder the archive lacks.</summary>
		internal IList<string> GetSubfolders(string folder) {
			List<string> list;
			return subfolders.TryGetValue(folder, out list) ? list : new List<string>();
		}

		/// <summary>Entry names of the messages directly in the folder, in archive order.</summary>
		internal IList<string> GetMessages(string folder) {
			List<string> list;
			return messages.TryGetValue(folder, out list) ? list : new List<string>();
		}

		internal MessageItem ReadMessage(string entryName) {
			ZipArchiveEntry entry = zip.GetEntry(entryName);
			if (entry == null)
				throw new IOException("No message " + entryName + " in " + FileName);
			using (Stream s = entry.Open())
				return ItemReader.FromMime(MimeMessage.Load(s), FileName, (int)MAPIFileType.acOutlookData,
					FolderOf(entryName), ToEntryID(entryName), (int)entry.Length);
		}

		internal static string FolderOf(string entryName) {
			int slash = entryName.LastIndexOf('/');
			return "\\" + (slash < 0 ? "" : entryName.Substring(0, slash).Replace('/', '\\'));
		}

		internal static string ToEntryID(string entryName) {
			return BitConverter.ToString(Encoding.UTF8.GetBytes(entryName)).Replace("-", "");
		}

		internal static string FromEntryID(string entryID) {
			byte[] bytes = new byte[entryID.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = Convert.ToByte(entryID.Substring(2 * i, 2), 16);
			return Encoding.UTF8.GetString(bytes);
		}

		private void _AddFolder(string folder) {
			if (messages.ContainsKey(folder))
				return;
			if (folder != "\\") {
				int i = folder.LastIndexOf('\\');
				string parent = i == 0 ? "\\" : folder.Substring(0, i);
				_AddFolder(parent);
				subfolders[parent].Add(folder.Substring(i + 1));
			}
			messages[folder] = new List<string>();
			subfolders[folder] = new List<string>();
			Folders.Add(folder);
		}

		public void Dispose() {
			zip.Dispose();
		}
	}
}
