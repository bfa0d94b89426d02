/*
 * Stands in for MVCOM's Broker2Class: reads one single-message file into an MVCOM MailItem, an MSG
 * file (by extension) through MsgReader, any other (EML, MHT, MHTML) as MIME through MimeKit.
 */
using System;
using System.IO;

using MimeKit;

namespace MVCOM {
	public class Broker2Class {
		/// <summary>The whole message is read; this stand-in has no lighter header-only reading.</summary>
		public MailItem ReadHeaderAsItem(string path) {
			return ReadItem(path);
		}

		public MailItem ReadItem(string path) {
			if (string.Equals(Path.GetExtension(path), ".msg", StringComparison.OrdinalIgnoreCase))
				return ItemReader.FromMsgFile(path);
			using (FileStream stream = File.OpenRead(path))
				return ItemReader.FromMime(MimeMessage.Load(stream), path, (int)MAPIFileType.acInternetMail, "", "", (int)stream.Length);
		}
	}
}
