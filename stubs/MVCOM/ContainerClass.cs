/*
 * Stands in for MVCOM's container reader: opens a PST or OST file (by extension; the ZIP stand-in
 * format of PstArchive) or else an MBOX file (MimeKit's mbox parser), and reads its folders and
 * messages by entry id. An MBOX has the one root folder "\"; a message's entry id is the decimal
 * byte offset of its "From " line, so it stays valid for a later ReadItem on a new reader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using MimeKit;

namespace MVCOM {
	public class ContainerClass : Container {
		private string fileName;
		private PstArchive pst;
		/// <summary>MBOX: the "From " line offsets of the messages, in file order, and their sizes.</summary>
		private List<long> offsets;
		private Dictionary<long, int> sizes;

		public ContainerClass() {
		}

		/// <summary>IOException when the file can't be read or isn't a mailbox of its kind.</summary>
		public void Open(string path) {
			Close();
			fileName = path;
			string ext = Path.GetExtension(path).ToUpperInvariant();
			if (ext == ".PST" || ext == ".OST") {
				pst = new PstArchive(path);
				return;
			}
			offsets = new List<long>();
			sizes = new Dictionary<long, int>();
			using (FileStream stream = File.OpenRead(path)) {
				MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
				try {
					while (!parser.IsEndOfStream) {
						parser.ParseMessage();
						offsets.Add(parser.MboxMarkerOffset);
					}
				} catch (FormatException ex) {
					throw new IOException("Damaged mailbox: " + path, ex);
				}
				for (int i = 0; i < offsets.Count; i++)
					sizes[offsets[i]] = (int)((i + 1 < offsets.Count ? offsets[i + 1] : stream.Length) - offsets[i]);
			}
		}

		public void Close() {
			if (pst != null)
				pst.Dispose();
			pst = null;
		}

		public string[] GetFolders(string folderPath) {
			if (pst != null)
				return pst.GetSubfolders(folderPath).ToArray();
			return new string[0];
		}

		public string[] GetEntryIDs(string folderPath) {
			if (pst != null)
				return pst.GetMessages(folderPath).Select(PstArchive.ToEntryID).ToArray();
			if (folderPath != "\\")
				return new string[0];
			return offsets.Select(o => o.ToString(CultureInfo.InvariantCulture)).ToArray();
		}

		public MailItem ReadHeaderAsItem(string entryID) {
			return ReadItem(entryID);
		}

		/// <summary>IOException when the container holds no message of that entry id.</summary>
		public MailItem ReadItem(string entryID) {
			if (pst != null)
				return pst.ReadMessage(PstArchive.FromEntryID(entryID));
			long offset;
			if (!long.TryParse(entryID, NumberStyles.None, CultureInfo.InvariantCulture, out offset) || !sizes.ContainsKey(offset))
				throw new IOException("No message " + entryID + " in " + fileName);
			using (FileStream stream = File.OpenRead(fileName)) {
				stream.Position = offset;
				MimeMessage message = new MimeParser(stream, MimeFormat.Mbox).ParseMessage();
				return ItemReader.FromMime(message, fileName, (int)MAPIFileType.acMBOX, "\\", entryID, sizes[offset]);
			}
		}
	}
}
