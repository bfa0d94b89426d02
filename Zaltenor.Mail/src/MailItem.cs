/*
 * Presents one message from a COM mail library as the program's MailItem, reading header fields,
 * bodies, properties and attachments from the wrapped handler on first use and caching them.
 * Attachments and body are loaded lazily under one static lock shared by every instance, so
 * concurrent readers of any messages are serialized. The save methods either copy the source file
 * directly or let the library write the item, and they wrap every failure in an ErrorException.
 * ExportBodyHTML combines the body and attachment accessors: it rewrites inline-image references
 * to point at attachment copies saved beside the HTML file. _Destroy must run last, since it
 * releases the cached COM attachments and the handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using Zaltenor.Toys;

using MVCOM;

namespace Zaltenor.Mail
{
	public class MailItem : TemplateItem<MVCOM.MailItem>
    {
        /// <summary>
        /// Static, so one lock guards the lazy caches of all instances; Monitor is reentrant, so a
        /// locked member may call another locked member.
        /// </summary>
        private static object mailItemLocker = new object();

        /// <summary>
        /// Mirrors the library's numeric FileType codes; the library also reports 4 for MBOX, which
        /// has no member here and is tested as MVCOM.MAPIFileType.acMBOX.
        /// </summary>
        private enum MVCOM_FileType
        {
            FilePST = 0,
            FileMSG = 1,
            FileEML = 2,
            FileTNEF = 3
        }

        #region Variables

        private DirectMailItem directMailItem;

        /// <summary>
        /// Cached attachment COM objects, filled by _InitAttachments; they are released only in
        /// _Destroy.
        /// </summary>
        private List<MVCOM.AttachmentItem> _atts = null;

        private string _body = null;

        private string _bodyPlainText = null;

        private BodyType _bodyType = BodyType.Text;

        private string _transportHeader = null;

        private MailProperty[] _properties = null;

        #endregion

        #region "Constructors"

        /// <summary>
        /// Equality compares ToString, so two distinct items are equal when their packed header,
        /// body and attachment count concatenate to the same string.
        /// </summary>
        public override bool Equals(object obj)
        {
            MailItem other = obj as MailItem;
            if (other == null)
            {
                return false;
            }
            if ((object)this == (object)other)
            {
                return true;
            }
            return (other.ToString() == ToString());
        }

        /// <summary>
        /// Reference and null checks come first so that Equals is never called on a null operand.
        /// </summary>
        public static bool operator ==(MailItem item1, MailItem item2)
        {
            if ((object)item1 == (object)item2)
            {
                return true;
            }
            if ((object)item1 == null)
            {
                return false;
            }
            if ((object)item2 == null)
            {
                return false;
            }
            return (item2.Equals(item1));
        }

        public static bool operator !=(MailItem item1, MailItem item2)
        {
            return !(item2 == item1);
        }

        public override string ToString()
        {
            return this.Header.PackHeaderToString() + this.Body + this.AttachmentCount.ToString();
        }

        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public MailItem(MVCOM.MailItem h) : base(h) { }

        #endregion

        #region Properties

        /// <summary>
        /// -1 means not yet counted; the setter lets Clone copy an already known count.
        /// </summary>
        private int _attachmentCount = -1;
        public override int AttachmentCount
        {
            get
            {
                lock (mailItemLocker)
                {
					if (_attachmentCount < 0)
					{
						// Loading the list is enough to count, so the first read fills the
						// attachment cache as well.
						_InitAttachments();

						_attachmentCount = _atts.Count;
					}

					return _attachmentCount;
				}
            }
            set
            {
                _attachmentCount = value;
            }
        }

        public bool IsUnread
        {
            // Always false; the read state is never queried from the handler.
            get { return false; }
        }

        public override BodyType BodyType
        {
            get
            {
				_InitBody();
				return this._bodyType;
            }
        }

        public override string Body
		{
			get
			{
				_InitBody();

				return this._body;
			}
        }

        public override string BodyAsPlainText
        {
            get
            {
                _InitBody();
                return this._bodyPlainText;
            }
        }

        public override string TransportHeader
		{
			get
			{
				// A missing header is cached as an empty string, so the library is asked at most
				// once.
				if (this._transportHeader == null)
				{
					MVCOM.MailProperties props = this.ItemHandler.Properties; // extended properties
                    MVCOM.IMailProperty p = props.ItemByTag(MVCOM.PropTags.Transp_Message_Headers); // 0x007D001F
					// ItemByTag may return null, so the property is only read and released when
					// present.
					if (p == null)
						_transportHeader = String.Empty;
					else
						this._transportHeader = p.Value;
					Marshal.ReleaseComObject(props);
					if (p != null)
					{
						Marshal.ReleaseComObject(p);
						p = null;
					}
				}

				return this._transportHeader;
			}
        }

        public override MailProperty[] Properties
        {
            get 
            { 
                if (this._properties == null)
                {
                    List<MailProperty> properties = new List<MailProperty>();

                    MVCOM.MailProperties props = this.ItemHandler.Properties; // extended properties

                    foreach (MVCOM.IMailProperty prop in props)
                    {
                        // Enum.GetName returns null for a tag that PropTags does not define, so
                        // the library's own name is used instead.
                        string mapiName = Enum.GetName(typeof(MVCOM.PropTags), prop.MAPITag);

                        if (String.IsNullOrEmpty(mapiName))
                            mapiName = prop.Name;

                        properties.Add(new MailProperty(prop.Id, prop.ParentId, prop.MAPITag, mapiName, prop.Value));

                        // Each property's values are copied into MailProperty before its COM
                        // object is released, so the cached array holds no COM references.
                        Marshal.ReleaseComObject(prop);
                    }

                    this._properties = properties.ToArray();
                    Marshal.ReleaseComObject(props);
                }

                return this._properties;
            }
        }

        #endregion

        #region Methods

        public override object Clone()
        {
			// MemberwiseClone is shallow, so the clone shares this item's bodies and handler; it
			// loads its own attachments and holds its own reference to the handler, so destroying
			// either item releases only its own.
			MailItem item = (MailItem)this.MemberwiseClone();
			item.AttachmentCount = this.AttachmentCount;
			item._atts = null;
			Marshal.AddRef(item.ItemHandler);
			
			return item;
        }
        
        /// <summary>
        /// Prefers the display name, then the file name, then a generated name; for example, index
        /// 2 with neither set gives "Attachment2".
        /// </summary>
        public override string GetAttachmentName(int index)
        {
			lock (mailItemLocker)
			{
				string name = "";

				_InitAttachments();

				MVCOM.AttachmentItem att = _atts[index];
				if (!String.IsNullOrEmpty(att.Name))
					name += att.Name;
				else if (!String.IsNullOrEmpty(att.FileName))
					name += att.FileName;
				else
					name += "Attachment" + index;

				return name;
			}
        }

        /// <summary>
        /// Same fallback as GetAttachmentName, but the file name is tried first and the result is
        /// passed through NormalizeFileName.
        /// </summary>
        public override string GetAttachmentFileName(int index)
        {
			lock (mailItemLocker)
			{
				string name = "";

				_InitAttachments();

				MVCOM.AttachmentItem att = _atts[index];
				if (!String.IsNullOrEmpty(att.FileName))
					name += att.FileName;
				else if (!String.IsNullOrEmpty(att.Name))
					name += att.Name;
				else
					name += "Attachment" + index;

				name = new Folders().NormalizeFileName(name);

				// A by-value attachment, which GetAttachmentType maps to Message,
				// gets ".msg" unless it already ends in it, compared case-insensitively: "Report"
				// becomes "Report.msg", while "Note.MSG" is left as is.
				if ((int)MVCOM.AttachmentType.atByValue == att.Type && String.Compare(".msg", Path.GetExtension(name), true) != 0)
				{
					name += ".msg";
				}

				return name;
			}
        }

        public override AttachmentType GetAttachmentType(int index)
        {
			lock (mailItemLocker)
			{
				_InitAttachments();

				AttachmentType result;
				// Library codes 4, 3 and 2 map to OLE, Message and Embedded; 0 and any unknown
				// code are treated as plain data.
				switch (_atts[index].Type)
				{
					case (int)MVCOM.AttachmentType.atOLE: result = AttachmentType.OLE; break;
					case (int)MVCOM.AttachmentType.atByValue: result = AttachmentType.Message; break;
					case (int)MVCOM.AttachmentType.atEmbeddedMessage: result = AttachmentType.Embedded; break;
					case (int)MVCOM.AttachmentType.atByReference: 
					default: result = AttachmentType.Data; break;
				}

				return result;
			}
        }

        public int GetAttachmentSize(int index)
        {
			lock (mailItemLocker)
			{
				_InitAttachments();

				return _atts[index].Size;
			}
        }

        public override string GetAttachmentCID(int index)
        {
			lock (mailItemLocker)
			{
				_InitAttachments();

				return _atts[index].CID;
			}
        }

		public override void SaveAttachment(int index, string path)
        {
			lock (mailItemLocker)
			{
				_InitAttachments();

				MVCOM.AttachmentItem att = _atts[index];

				// The name is read before saving only so the error message can quote it.
				string fileName = att.Name;

				try
				{
					att.Save(path);
				}
				catch (Exception ex)
				{
					throw new ErrorException(Localizer.Error_CantSaveAttachment
						+ " \"" + fileName + "\""
						+ Environment.NewLine
						+ Localizer.Control_LinkInfo_Path + " \"" + path + "\""
						+ Environment.NewLine
						+ ex.Message, ex);
				}
			}
        }

		public override void SaveBody(string path)
        {
            try
            {
				// The body is exported in the type the library picks as best for this message,
				// which is the same choice _InitBody makes.
				ItemHandler.ExportBody(ItemHandler.GetProperBodyType(), path);
            }
            catch (Exception ex)
            {
				throw new ErrorException(Localizer.Error_CantSaveBody, ex);
            }
		}
		
		public override void Save(string path)
		{
			try
			{
				ItemHandler.Save(path);
            }
            catch (Exception ex)
            {
				throw new ErrorException(Localizer.Error_CantSaveMail, ex);
			}
		}
		
		public override void SaveToEML(string path)
		{
			try
			{
				// Sources that are already MIME text are copied as they are; File.Copy is called
				// without overwrite, so an existing target makes it throw, and the exception is
				// wrapped.
				if (this.Header.SourceFormat == MailFileFormat.EML 
					|| this.Header.SourceFormat == MailFileFormat.MHT
					|| this.Header.SourceFormat == MailFileFormat.MHTML
					)
				{
					File.Copy(Header.SourcePath, path);
				}
				else
				{
					ItemHandler.SaveToEML(path);
				}
            }
            catch (Exception ex)
            {
				throw new ErrorException(Localizer.Error_CantSaveEMLMail, ex);
			}
		}

		public override void CopyTo(string path)
		{
			try
			{
				MVCOM_FileType type = (MVCOM_FileType)ItemHandler.FileType;

				// The file extension overrides the library's type code, so an item whose file has
				// a PST extension is always treated as a PST item; an MBOX item (code 4) is one
				// message of its store too.
				if (Helper.GetFileTypeByExtension(ItemHandler.FileName) == MailFileFormat.PST || (int)MVCOM.MAPIFileType.acMBOX == ItemHandler.FileType)
				{
					type = MVCOM_FileType.FilePST;
				}

				// Items of other types are copied byte for byte from their source file, creating
				// the target folder first and overwriting an existing file; PST and MBOX items are
				// written out through the library's Save instead.
				if (type != MVCOM_FileType.FilePST)
				{
					string folder = Path.GetDirectoryName(path);
					if (!Directory.Exists(folder))
					{
						Directory.CreateDirectory(folder);
					}
					File.Copy(ItemHandler.FileName, path, true);
				}
				else
				{
					ItemHandler.Save(path);
				}
			}
			catch (Exception ex)
			{
				throw new ErrorException(Localizer.Error_CantSaveMail, ex);
			}
		}

		public override string GetFileName()
		{
			return ItemHandler.FileName;
		}

		/// <summary>
		/// Splits on single spaces and reads the parts as day, month, year, hour, minute and
		/// second, so part 2 is the year and part 0 is the day.
		/// </summary>
		public static DateTime ConvertToLocalTime(string time)
		{
			DateTime dt;

			try
			{
				// "DD MM YYYY hh mm ss"
				string[] parts = time.Split(' ');

				dt = new DateTime(
					Int32.Parse(parts[2]),
					Int32.Parse(parts[1]),
					Int32.Parse(parts[0]),
					Int32.Parse(parts[3]),
					Int32.Parse(parts[4]),
					Int32.Parse(parts[5]));

				// The parsed value has Unspecified kind, and ToLocalTime treats that as UTC.
				dt = dt.ToLocalTime();
			}
			catch
			{
				// Any parse failure, including too few parts or out-of-range values, yields
				// MinValue rather than an exception.
				dt = DateTime.MinValue;
			}

			return dt;
        }
        #endregion

		#region PRIVATE METHODS

		protected override MailHeader _GetHeader(string dateFormat)
		{
			return _ExtractHeader(ItemHandler, dateFormat);
        }

        private static MailHeader _ExtractHeader(MVCOM.MailItem mail, string dateFormat)
        {
			lock (mailItemLocker)
			{
				MailHeader h = new MailHeader(dateFormat);

				MailFileFormat sourceFormat = _ConvertMailSourceFormat(mail);

				// Only items read from PST or MBOX stores keep the library's EntryID; items from
				// single-message files get an empty one.
				if (sourceFormat == MailFileFormat.PST || sourceFormat == MailFileFormat.MBOX)
				{
					h.EntryId = mail.EntryID;
				}
				else
				{
					h.EntryId = string.Empty;
				}

				h.Size = mail.Size;

				h.Subject = mail.Subject;

				h.From = new MailAddress(mail.SenderName, mail.SenderAddress, _ExtractAddrType(mail.SenderAddressType));

				h.DeliveryTimeUTC = _ExtractDateTime(mail.DeliveryTime);
				h.SubmitTimeUTC = _ExtractDateTime(mail.SubmitTime);

				h.HasAttachments = mail.HasAttachments;

				h.SourcePath = mail.FileName;
				h.SourceFormat = sourceFormat;

				// The extension is upper-cased without its dot before the comparison, so "box.ost"
				// gives "OST"; the main SourceFormat is still the one from
				// _ConvertMailSourceFormat.
				string fileExtension = Path.GetExtension(h.SourcePath).TrimStart('.').ToUpper();

				if (Helper.OstExtension == fileExtension)
				{
					h.SourceSubFormat = MailFileFormat.OST;
				}

				h.InternalPath = mail.Path;

				Recipients recipients;

				// Each recipient collection is released once it has been copied into
				// MailAddresses, and each of its items is released inside _ExtractRecipients.
				recipients = mail.To;
				h.To = _ExtractRecipients(recipients);
				Marshal.ReleaseComObject(recipients);
				recipients = null;

				recipients = mail.CC;
				h.CC = _ExtractRecipients(recipients);
				Marshal.ReleaseComObject(recipients);
				recipients = null;

				recipients = mail.BCC;
				h.BCC = _ExtractRecipients(recipients);
				Marshal.ReleaseComObject(recipients);
				recipients = null;

				return h;
			}
        }

        public static MailAddressType _ExtractAddrType(int type)
        {
            MailAddressType result;

            // Only code 1 means Exchange; every other code, including unknown ones, is treated as
            // SMTP.
            if (1 == type)
            {
                result = MailAddressType.Exchange;
            }
            else
            {
                result = MailAddressType.SMTP;
            }
            
            return result;
        }

		/// <summary>
		/// Unlike ConvertToLocalTime, no local conversion is applied, so the value is kept as UTC
		/// for the header's *UTC fields; a string that does not split into exactly six parts, such
		/// as "a b", returns MinValue.
		/// </summary>
		public static DateTime _ExtractDateTime(string dt)
		{
			string[] parts = dt.Split(' ');

			try
			{
				if (parts.Length != 6)
				{
					return DateTime.MinValue;
				}
				else
				{
					return new DateTime(Int32.Parse(parts[2]), Int32.Parse(parts[1]), Int32.Parse(parts[0]),
										Int32.Parse(parts[3]), Int32.Parse(parts[4]), Int32.Parse(parts[5]));
				}
			}
			//ANY exceptions - bad data, unsupported mail format. for ex.: "@ActiveSync:BOSTONREAD:"
			catch
			{
				return DateTime.MinValue;
			}
		}

		private static MailAddresses _ExtractRecipients(Recipients recipients)
        {
            MailAddresses r = new MailAddresses();
			foreach (RecipientItem it in recipients)
			{
				r.Add(new MailAddress(it.Name, it.Address, _ExtractAddrType(it.AddressType)));
				Marshal.ReleaseComObject(it);				
            }
            return r;
        }

        /// <summary>
        /// Takes no lock itself; every caller holds mailItemLocker before calling it.
        /// </summary>
        private void _InitAttachments()
		{
			if (this._atts == null)
			{
				this._atts = new List<MVCOM.AttachmentItem>();
				MVCOM.Attachments atts = this.ItemHandler.Attachments;
				foreach (MVCOM.AttachmentItem att in atts)
				{
					_atts.Add(att);
				}
				Marshal.ReleaseComObject(atts);
			}
        }

		private void _InitBody()
		{
			lock (mailItemLocker)
			{
				if (this._body == null)
				{
					// The library's preferred body type picks both the stored BodyType and the
					// format of the cached body; any unrecognised value is treated as Text.
					int body_type = this.ItemHandler.GetProperBodyType();
					switch ((BodyType)body_type)
					{
						case BodyType.HTML: this._bodyType = BodyType.HTML; break;
						case BodyType.RTF: this._bodyType = BodyType.RTF; break;
						case BodyType.Text: 
						default: this._bodyType = BodyType.Text; break;
					}

					this._body = this.ItemHandler.GetBody(body_type);
					// The plain-text body is always fetched as well, so BodyAsPlainText is
					// available whatever the main format is.
					this._bodyPlainText = this.ItemHandler.GetBody((int)BodyType.Text);
				}
			}
		}

		/// <summary>
		/// Joins the items' ToString values with "|" and adds no separator before the first, so
		/// three recipients give "a|b|c".
		/// </summary>
		private static string _MakeRecipientsString(Recipients recipients)
		{
			lock (mailItemLocker)
			{
				string str = string.Empty;
				foreach (RecipientItem it in recipients)
				{
					if (!string.IsNullOrEmpty(str))
					{
						str += "|";
					}
					str += it.ToString();
				}
				return str;
			}
		}
		#endregion

		#region STATIC METHODS

		public static MailFileFormat _ConvertMailSourceFormat(MVCOM.MailItem mail)
		{
			MailFileFormat result = MailFileFormat.MSG;

			// Code 4 is MBOX and code 2 is EML; for codes 0 and 1 the file extension decides
			// between PST and MSG, and every other code, such as 3, falls through to the MSG
			// default.
			if ((int)MVCOM.MAPIFileType.acMBOX == mail.FileType)
			{
				result = MailFileFormat.MBOX;
			}
			else if ((int)MVCOM_FileType.FileEML == mail.FileType)
            {
                result = MailFileFormat.EML;
			}
			else if ((int)MVCOM_FileType.FileMSG == mail.FileType ||
			         (int)MVCOM_FileType.FilePST == mail.FileType)
			{
				if (Helper.GetFileTypeByExtension(mail.FileName) == MailFileFormat.PST)
				{
					result = MailFileFormat.PST;
				}
				else
				{
					result = MailFileFormat.MSG;
				}
            }
            
			return result;
		}

		public void ExportBodyHTML(string path)
		{

			string body = ItemHandler.GetBody((int)MVCOM.BodyType.HTML);

			// Matches a quoted "cid:..." reference: group 1 is the reference without its quotes
			// and group 2 is the bare content ID.
			string toSearch = "\"(cid:([^\"]+))\"";

			// Matches an src attribute directly followed by an ng-cid attribute: group 1 is the
			// src value to replace and group 2 is the content ID.
			string toSearch2 = "src=\"([^\"]+)\" ng\\-cid\\=\"([^\"]+)\"";

			MatchCollection[] matchesCollections = new MatchCollection[]
			{
				Regex.Matches(body, toSearch, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant),
				Regex.Matches(body, toSearch2, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant)
			};
			foreach (MatchCollection matches in matchesCollections)
			{
				foreach (Match match in matches)
				{
					if (match.Success && match.Groups.Count > 2)
					{
						int count = AttachmentCount;
						for (int i = 0; i < count; i++)
						{
							try
							{
								// Content IDs are compared exactly and case-sensitively; for
								// example, "cid:img1" matching an attachment "logo.png" with CID
								// img1 saves the attachment as logo_ followed by 32 hex digits and
								// .png, then replaces "cid:img1" in the body with that name.
								if (GetAttachmentCID(i).Equals(match.Groups[2].Value))
								{
									string filePath = Path.GetDirectoryName(path);
									string fileName = GetAttachmentFileName(i);

									// The GUID suffix keeps the saved copies from overwriting each
									// other or existing files in the target folder.
									fileName = Path.GetFileNameWithoutExtension(fileName) +
										"_" + Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);

									string fullPath = System.IO.Path.Combine(filePath, fileName);

									SaveAttachment(i, fullPath);

									// Replace changes every occurrence of the reference, and the
									// bare file name is used so that it resolves relative to the
									// HTML file.
									body = body.Replace(match.Groups[1].Value, fileName);
								}
							}
							catch
							{ }
						}
					}
				}
			}

			// File.Create overwrites an existing file; Encoding.UTF8 makes the writer emit a byte
			// order mark before the text.
			using (FileStream fs = File.Create(path))
			{
				StreamWriter writer = new StreamWriter(fs, System.Text.Encoding.UTF8);
				writer.Write(body);
				writer.Flush();
				writer.Close();
			}
		}
		#endregion

		#region Basic

		protected override void _Destroy()
        {
			// Releases the cached attachments first and clears the list, so a later access would
			// load them again from the handler.
			if (_atts != null)
			{
				foreach (var attachment in _atts)
				{
					Marshal.ReleaseComObject(attachment);
				}
				_atts = null;
			}

			Marshal.ReleaseComObject(ItemHandler);

			base._Destroy();
		}
		#endregion
	}
}
