/*
 * Wraps one MVCOM.MailItem COM object as a mail item, reading its header, recipients, bodies,
 * properties and attachments through the object held in ItemHandler. Attachments, body, transport
 * header and property list are each fetched on first use and cached, and every temporary COM
 * object is released with Marshal.ReleaseComObject once its values are copied out. A single static
 * lock, shared by all instances, serializes attachment access, body loading and header extraction.
 * _Destroy releases the cached attachments and the wrapped item. MailEnumerator walks a collection
 * of MailLink values and is its own enumerator.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Zaltenor.Toys;

namespace Zaltenor.Mail {
	public class DirectMailItem : TemplateItem<MVCOM.MailItem> {
		/// <summary>
		/// Static, so a thread reading one item blocks threads reading any other item.
		/// </summary>
		private static object mailItemLocker = new object();
		/// <summary>
		/// Attachment COM objects, filled once by _InitAttachments and kept until _Destroy releases
		/// them.
		/// </summary>
		private List<MVCOM.AttachmentItem> _atts;
		/// <summary>
		/// -1 means the attachments have not been counted yet; the getter counts them on its first
		/// read.
		/// </summary>
		private int _attachmentCount = -1;
		private string _body;
		private string _bodyPlainText;
		private BodyType _bodyType;
		private string _transportHeader;
		private MailProperty[] _properties;

		public DirectMailItem(MVCOM.MailItem mail) : base(mail) {

		}

		override public int AttachmentCount {
			get {
				lock (mailItemLocker) {
					if (0 > _attachmentCount) {
						_InitAttachments();
						_attachmentCount = _atts.Count;
					}
					return _attachmentCount;
				}
			}
			set {
				_attachmentCount = value;
			}
		}

		public bool IsUnread {
			get {
				return false;
			}
		}

		override public BodyType BodyType {
			get {
				_InitBody();
				return _bodyType;
			}
		}

		override public string Body {
			get {
				_InitBody();
				return _body;
			}
		}

		override public string BodyAsPlainText {
			get {
				_InitBody();
				return _bodyPlainText;
			}
		}

		override public string TransportHeader {
			get {
				// An empty string is cached when the message has no transport header property, so
				// the lookup runs only once.
				if (null == _transportHeader) {
					MVCOM.MailProperties props = this.ItemHandler.Properties;
					MVCOM.IMailProperty prop = props.ItemByTag(MVCOM.PropTags.TransportMessageHeaders);
					if (null == prop) 	// Fix case, when message has no transport properties.
						_transportHeader = string.Empty;
					else
						_transportHeader = prop.Value;
					// The header text has been copied out, so the collection and the property can
					// both be released.
					Marshal.ReleaseComObject(props);
					if (null != prop) {
						Marshal.ReleaseComObject(prop);
						prop = null;
					}
				}
				return _transportHeader;
			}
		}

		override public MailProperty[] Properties {
			get {
				if (null == _properties) {
					List<MailProperty> list = new List<MailProperty>();
					MVCOM.MailProperties props = this.ItemHandler.Properties;
					foreach (MVCOM.IMailProperty prop in props) {
						// Enum.GetName gives null for tags that are not in PropTags, and those
						// properties fall back to their own Name.
						string prop_name = Enum.GetName(typeof(MVCOM.PropTags), prop.MAPITag);
						if (string.IsNullOrEmpty(prop_name))
							prop_name = prop.Name;
						MailProperty item = new MailProperty(prop.Id, prop.ParentId, prop.MAPITag,
													prop_name, prop.Value);
						list.Add(item);
						// Each property is released as soon as its values are copied into a
						// MailProperty.
						Marshal.ReleaseComObject(prop);
					}
					_properties = list.ToArray();
					Marshal.ReleaseComObject(props);
				}
				return _properties;
			}
		}

		public override object Clone() {
			// MemberwiseClone is shallow, so the clone shares the same ItemHandler with this
			// instance; it loads its own attachments and holds its own reference to the handler,
			// so destroying either instance releases only its own.
			DirectMailItem item = this.MemberwiseClone() as DirectMailItem;
			item._atts = null;
			Marshal.AddRef(item.ItemHandler);
			return item;
		}

		override public string GetAttachmentName(int index) {
			lock (mailItemLocker) {
				string name = "";
				_InitAttachments();

				// The index is not range-checked here; an index outside 0..AttachmentCount-1
				// throws from the list.
				MVCOM.AttachmentItem att = _atts[index];
				// Name is preferred, then FileName, then a generated name such as "Attachment2"
				// for index 2.
				if (!string.IsNullOrEmpty(att.Name))
					name += att.Name;
				else if (!string.IsNullOrEmpty(att.FileName))
					name += att.FileName;
				else
					name += "Attachment" + index.ToString();
				return name;
			}
		}

		override public string GetAttachmentFileName(int index) {
			lock (mailItemLocker) {
				string name = "";
				_InitAttachments();

				MVCOM.AttachmentItem att = _atts[index];
				if (!string.IsNullOrEmpty(att.FileName))
					name += att.FileName;
				else if (!string.IsNullOrEmpty(att.Name))
					name += att.Name;
				else
					name += "Attachment" + index.ToString();

				name = new Zaltenor.Toys.Folders().NormalizeFileName(name);
			
				// By-value attachments are given a ".msg" extension unless they already have one
				// (the check ignores case): "Report" becomes "Report.msg", while "Note.MSG" is
				// left unchanged.
				if ((int)MVCOM.AttachmentType.atByValue == att.Type 
			   	   && 0 != string.Compare(".msg", Path.GetExtension(name), true))
					name += ".msg";
	
				return name;
			}
		}

		override public AttachmentType GetAttachmentType(int index) {
			lock (mailItemLocker) {
				_InitAttachments();

				AttachmentType type;
				// ByReference and any unlisted value both map to Data.
				switch (_atts[index].Type) {
					case (int)MVCOM.AttachmentType.atOLE: 
						type = AttachmentType.OLE; 
						break;
					case (int)MVCOM.AttachmentType.atByValue: 
						type = AttachmentType.Message; 
						break;
					case (int)MVCOM.AttachmentType.atEmbeddedMessage: 
						type = AttachmentType.Embedded; 
						break;
					case (int)MVCOM.AttachmentType.atByReference: 
					default: 
						type = AttachmentType.Data; 
						break;
				}
				return type;
			}
		}

		public int GetAttachmentSize(int index) {
			lock (mailItemLocker) {
				_InitAttachments();

				return _atts[index].Size;
			}
		}

		public override string GetAttachmentCID(int index) {
			lock (mailItemLocker) {
				_InitAttachments();

				return _atts[index].CID;
			}
		}

		override public void SaveAttachment(int index, string path) {
			lock (mailItemLocker) {
				_InitAttachments();

				MVCOM.AttachmentItem att = _atts[index];
				// The name is read before saving so that the error message can quote it.
				string att_name = att.Name;
				try {
					att.Save(path);
				}
				catch (Exception e) {
					// The inner exception is kept, and the message has the attachment name in
					// quotes and the original error text on a new line.
					throw new ErrorException(Zaltenor.Mail.Localizer.Error_CantSaveAttachment + " \"" +
						att_name + "\"" + Environment.NewLine + e.Message, e);
				}
			}
		}

		override public void SaveBody(string path) {
			try {
				// Uses the same body format that GetProperBodyType chooses for the Body property.
				this.ItemHandler.ExportBody(this.ItemHandler.GetProperBodyType(), path);
			}
			catch (Exception e) {
				throw new ErrorException(Zaltenor.Mail.Localizer.Error_CantSaveBody, e);
			}
		}

		override public void Save(string path) {
			try {
				this.ItemHandler.Save(path);
			}
			catch (Exception e) {
				throw new ErrorException(Zaltenor.Mail.Localizer.Error_CantSaveMail, e);
			}
		}

		override public void SaveToEML(string path) {
			try {
				// Sources that are already internet mail files are copied as they are; File.Copy
				// with overwrite false throws if the target exists, and that error is wrapped
				// below.
				if (Header.SourceFormat == MailFileFormat.EML ||
					Header.SourceFormat == MailFileFormat.MHT ||
					Header.SourceFormat == MailFileFormat.MHTML) {

					System.IO.File.Copy(Header.SourcePath, path, false);
				}
				else {
					this.ItemHandler.SaveToEML(path);
				}
			}
			catch (Exception e) {
				throw new ErrorException(Zaltenor.Mail.Localizer.Error_CantSaveEMLMail, e);
			}
		}

		override public void CopyTo(string path) {
			try {
				// The numeric file type is cast into the private MVCOM_FileType enum, and a PST
				// file extension or an MBOX item overrides it.
				MVCOM_FileType type = (MVCOM_FileType)this.ItemHandler.FileType;
				if (Helper.GetFileTypeByExtension(this.ItemHandler.FileName) == MailFileFormat.PST ||
					(int)MVCOM.MAPIFileType.acMBOX == this.ItemHandler.FileType)
					type = MVCOM_FileType.FilePST;
				// A stand-alone message file is copied whole, creating its folder and overwriting
				// the target, while an item inside a PST or MBOX is written out through
				// ItemHandler.Save.
				if (MVCOM_FileType.FilePST != type) {
					string parent_dir = Path.GetDirectoryName(path);
					if (!Directory.Exists(parent_dir))
						Directory.CreateDirectory(parent_dir);
					File.Copy(this.ItemHandler.FileName, path, true);
				}
				else
					this.ItemHandler.Save(path);
			}
			catch (Exception e) {
				throw new ErrorException(Zaltenor.Mail.Localizer.Error_CantSaveMail, e);
			}
		}

		override public string GetFileName() {
			return this.ItemHandler.FileName;
		}

		/// <summary>
		/// Expects at least six space-separated integers ordered day, month, year, hour, minute,
		/// second, and ignores any extra fields. The new DateTime has Unspecified kind, which
		/// ToLocalTime treats as UTC. Any parse or range failure gives DateTime.MinValue.
		/// </summary>
		public static DateTime ConvertToLocalTime(string time) {
			DateTime dt;
			try {
				string[] parts = time.Split(new char[] { ' ' });
				dt = new DateTime(
				 int.Parse(parts[2]),			/// year
				 int.Parse(parts[1]),			/// month
				 int.Parse(parts[0]),			/// day
				 int.Parse(parts[3]),			/// hour
				 int.Parse(parts[4]),			/// min
				 int.Parse(parts[5])			/// sec
				);
				dt = dt.ToLocalTime();
			}
			catch {
				dt = DateTime.MinValue;
			}
			return dt;
		}

		override protected MailHeader _GetHeader(string dateFormat) {
			return _ExtractHeader(this.ItemHandler, dateFormat);
		}

		private static MailHeader _ExtractHeader(MVCOM.MailItem mail, string dateFormat) {
			lock (mailItemLocker) {
				MailHeader header = new MailHeader(dateFormat);
				// An EntryId is recorded only for PST and MBOX sources and is empty for all
				// others.
				MailFileFormat sourceFormat = _ConvertMailSourceFormat(mail);
				if (MailFileFormat.PST == sourceFormat ||
					MailFileFormat.MBOX == sourceFormat)
					header.EntryId = mail.EntryID;
				else
					header.EntryId = string.Empty;
				header.Size = mail.Size;
				header.Subject = mail.Subject;
				header.From = new MailAddress(mail.SenderName, mail.SenderAddress,
										   _ExtractAddrType(mail.SenderAddressType));
				header.DeliveryTimeUTC = _ExtractDateTime(mail.DeliveryTime);
				header.SubmitTimeUTC = _ExtractDateTime(mail.SubmitTime);
				header.HasAttachments = mail.HasAttachments;

				header.SourcePath = mail.FileName;
				header.SourceFormat = sourceFormat;
				// The extension is taken without its dot and upper-cased, so "box.ost" gives
				// "OST"; on a match with Helper.OstExtension only the sub-format is set, and
				// SourceFormat keeps the value from _ConvertMailSourceFormat.
				string ext = Path.GetExtension(header.SourcePath).TrimStart(new char[] { '.' }).ToUpper();
				if (Helper.OstExtension == ext) {
					header.SourceSubFormat = MailFileFormat.OST;
				}

				header.InternalPath = mail.Path;

				// Each recipient collection is copied into MailAddresses and then released before
				// the next one is fetched.
				MVCOM.Recipients recipients;
				recipients = mail.To;
				header.To = _ExtractRecipients(recipients);
				Marshal.ReleaseComObject(recipients);
				recipients = null;

				recipients = mail.CC;
				header.CC = _ExtractRecipients(recipients);
				Marshal.ReleaseComObject(recipients);
				recipients = null;

				recipients = mail.BCC;
				header.BCC = _ExtractRecipients(recipients);
				Marshal.ReleaseComObject(recipients);
				recipients = null;

				return header;
			}
		}

		public static MailAddressType _ExtractAddrType(int type) {
			MailAddressType addrType;
			if (1 == type) 			// type = atExchange
				addrType = MailAddressType.Exchange;
			else 					//type = atSMTP
				addrType = MailAddressType.SMTP;
			return addrType;
		}

		/// <summary>
		/// Unlike ConvertToLocalTime, this needs exactly six fields and keeps the parsed time as it
		/// is (Unspecified kind), and the header stores it in its UTC fields.
		/// </summary>
		public static DateTime _ExtractDateTime(string dt) {
			string[] parts = dt.Split(new char[] { ' ' });
			try {
				if (6 != parts.Length)
					return DateTime.MinValue;
				else {
					return new DateTime(
						 int.Parse(parts[2]),			/// year
						 int.Parse(parts[1]),			/// month
						 int.Parse(parts[0]),			/// day
						 int.Parse(parts[3]),			/// hour
						 int.Parse(parts[4]),			/// min
						 int.Parse(parts[5])				/// sec
						);
				}
			}
			catch {
				return DateTime.MinValue;
			}
		}

		private static MailAddresses _ExtractRecipients(MVCOM.Recipients recipients) {
			MailAddresses list = new MailAddresses();
			foreach (MVCOM.RecipientItem r in recipients) {
				list.Add(new MailAddress(r.Name, r.Address, _ExtractAddrType(r.AddressType)));
				Marshal.ReleaseComObject(r);
			}
			return list;
		}

		/// <summary>
		/// Takes no lock of its own; every caller already holds mailItemLocker. The attachment
		/// items are kept, not released, because later calls index into them.
		/// </summary>
		private void _InitAttachments() {
			if (null == _atts) {
				_atts = new List<MVCOM.AttachmentItem>();
				MVCOM.Attachments atts = this.ItemHandler.Attachments;
				foreach (MVCOM.AttachmentItem att in atts) {
					_atts.Add(att);
				}
				Marshal.ReleaseComObject(atts);
			}
		}

		private void _InitBody() {
			lock (mailItemLocker) {
				// A null _body triggers loading; if GetBody returned null, loading runs again on
				// the next access.
				if (null == _body) {
					int btype = this.ItemHandler.GetProperBodyType();
					// 2 maps to HTML and 1 to RTF; 0 and any other value map to Text.
					switch (btype) {
						case (int)BodyType.HTML: _bodyType = BodyType.HTML; break;
						case (int)BodyType.RTF: _bodyType = BodyType.RTF; break;
						case (int)BodyType.Text:
						default: _bodyType = BodyType.Text; break;
					}
					_body = this.ItemHandler.GetBody(btype);
					// Plain text is always fetched as well, so BodyAsPlainText gives text even
					// when Body is HTML or RTF.
					_bodyPlainText = this.ItemHandler.GetBody(MVCOM.BodyType.btText);
				}
			}
		}

		private static string _MakeRecipientsString(MVCOM.Recipients recipients) {
			lock (mailItemLocker) {
				string s = string.Empty;
				foreach (MVCOM.RecipientItem r in recipients) {
					if (!string.IsNullOrEmpty(s))
						s += "|";
					s += r.ToString();
				}
				return s;
			}
		}

		/// <summary>
		/// The values follow the declaration order 0 to 3 and are matched against the numeric
		/// ItemHandler.FileType.
		/// </summary>
		private enum MVCOM_FileType { FilePST = 0, FileMSG, FileEML, FileTNEF };

		/// <summary>
		/// MSG is the default; Outlook data and unknown files are told apart only by whether the
		/// file extension maps to PST.
		/// </summary>
		public static MailFileFormat _ConvertMailSourceFormat(MVCOM.MailItem mail) {
			MailFileFormat sourceFormat = MailFileFormat.MSG;
			if ((int)MVCOM.MAPIFileType.acMBOX == mail.FileType)
				sourceFormat = MailFileFormat.MBOX;
			else if ((int)MVCOM.MAPIFileType.acInternetMail == mail.FileType)
				sourceFormat = MailFileFormat.EML;
			else if ((int)MVCOM.MAPIFileType.acOutlookData == mail.FileType ||
					(int)MVCOM.MAPIFileType.acUnknownFile == mail.FileType) {
				if (Helper.GetFileTypeByExtension(mail.FileName) == MailFileFormat.PST)
					sourceFormat = MailFileFormat.PST;
				else
					sourceFormat = MailFileFormat.MSG;
			}
			return sourceFormat;
		}

		/// <summary>
		/// Finds inline image references in two forms: a quoted "cid:X" (group 1 is "cid:X" and
		/// group 2 is "X") and src="S" ng-cid="X" (group 1 is "S" and group 2 is "X"). Each
		/// attachment whose CID equals X is saved beside the output file under a unique name, such
		/// as "logo.png" becoming "logo_" plus 32 hex digits plus ".png". Every occurrence of group
		/// 1 in the body is then replaced with that file name.
		/// </summary>
		public void ExportBodyHTML(string path) {
			string body = this.ItemHandler.GetBody(MVCOM.BodyType.btHTML);

			string pattern1 = @"""(cid:([^""]+))""";
			string pattern2 = @"src=""([^""]+)"" ng\-cid\=""([^""]+)""";

			foreach (MatchCollection mc in new MatchCollection[] {
					Regex.Matches(body, pattern1,
                        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant),
					Regex.Matches(body, pattern2,
                        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant),
				}) {
				foreach (Match m in mc) {
					// Groups.Count includes group 0, so a count above 2 means both captures exist.
					if (m.Success && 2 < m.Groups.Count) {
						int attCount = AttachmentCount;
						for (int i = 0; i < attCount; ++i) {
							try {
								if (GetAttachmentCID(i).Equals(m.Groups[2].Value)) {
									string folder = Path.GetDirectoryName(path);
									string fName = GetAttachmentFileName(i);
									fName = Path.GetFileNameWithoutExtension(fName) + "_" + Guid.NewGuid().ToString("N") + Path.GetExtension(fName);
									string attPath = Path.Combine(folder, fName);
									SaveAttachment(i, attPath);
									body = body.Replace(m.Groups[1].Value, fName);
								}
							}
							catch {};
						}
					}
				}
			}
			// File.Create truncates any existing file, and Encoding.UTF8 writes a byte order mark
			// before the body.
			using (FileStream fs = File.Create(path)) {
				StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
				sw.Write(body);
				sw.Flush();
				sw.Close();
			}

		}
		#region -- destruction -------------------------------------------------------------------

		/// <summary>
		/// The cached attachments must be released before the wrapped item, after which the base
		/// class is cleaned up.
		/// </summary>
		override protected void _Destroy() {
			if (null != _atts) {
				foreach (MVCOM.AttachmentItem att in _atts) {
					Marshal.ReleaseComObject(att);
				}
				_atts = null;
			}
			Marshal.ReleaseComObject(this.ItemHandler);
			base._Destroy();
		}

		#endregion
	}

	#region === enumerator ==========================================================================
	public class MailEnumerator : IMailEnumerator {
		private System.Collections.IEnumerator links;
		private int count;

		public MailEnumerator(System.Collections.Generic.ICollection<MailLink> items) {
			this.links = items.GetEnumerator();
			this.count = items.Count;
		}

		#region IMailEnumerator Members

		/// <summary>
		/// The finalizer runs the same release as Dispose, in case the caller never disposed the
		/// enumerator.
		/// </summary>
		~MailEnumerator() {
			Dispose();
		}
		public int Count {
			get { return this.count; }
		}

		private MailItem current = null;
		public MailItem Current {
			get {
				// Gives null whenever the underlying MailLink enumerator's current entry is null.
				if (null == links.Current)
					return null;
				else {
					return current;
				}
			}
		}
		public void Dispose() {
			links = null;
			this.count = 0;
			ReleaseCurrent();
		}

		private void ReleaseCurrent() {
			if (current != null) {
				current.Dispose();
				current = null;
			}
		}

		#endregion

		#region IEnumerator<MailItem> Members

		public System.Collections.Generic.IEnumerator<MailItem> GetEnumerator() {
			return this;
		}

		#endregion

		#region IEnumerator Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		object System.Collections.IEnumerator.Current {
			get { return Current; }
		}

		public bool MoveNext() {
			// The previous MailItem is disposed before advancing, so at most one item stays alive
			// during enumeration; the next link's message is then loaded.
			ReleaseCurrent();
			bool moved = links.MoveNext();
			if (moved && null != links.Current)
				current = new MailManager().LoadMailUnsafe((MailLink)links.Current);
			return moved;
		}

		public void Reset() {
			ReleaseCurrent();
			links.Reset();
		}

		#endregion
	}

	#endregion

}
