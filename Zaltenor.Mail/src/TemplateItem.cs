/*
 * The base of the message wrappers (MailItem, DirectMailItem): it holds the reader's item, takes
 * the header once from _GetHeader with the item's date format, and runs _Destroy once on Dispose.
 * The parts of a message (bodies, properties, attachments, saving) are left to the subclasses.
 */
using System;

namespace Zaltenor.Mail {
	public abstract class TemplateItem<T>: IDisposable {
		/// <summary>The date format handed to _GetHeader; a MailReader sets its own.</summary>
		internal string _dateFormat = "MM/dd/yyyy hh:mm:ss tt";
		private T _handler;
		private MailHeader _header;
		private bool _destroyed;

		protected TemplateItem(T handler) {
			_handler = handler;
		}

		public T ItemHandler {
			get { return _handler; }
		}

		public MailHeader Header {
			get {
				if (_header == null)
					_header = _GetHeader(_dateFormat);
				return _header;
			}
		}

		public abstract int AttachmentCount { get; set; }
		public abstract BodyType BodyType { get; }
		public abstract string Body { get; }
		public abstract string BodyAsPlainText { get; }
		public abstract string TransportHeader { get; }
		public abstract MailProperty[] Properties { get; }

		public abstract object Clone();
		public abstract string GetAttachmentName(int index);
		public abstract string GetAttachmentFileName(int index);
		public abstract AttachmentType GetAttachmentType(int index);
		public abstract string GetAttachmentCID(int index);
		public abstract void SaveAttachment(int index, string path);
		public abstract void SaveBody(string path);
		public abstract void Save(string path);
		public abstract void SaveToEML(string path);
		public abstract void CopyTo(string path);
		public abstract string GetFileName();

		protected abstract MailHeader _GetHeader(string dateFormat);

		/// <summary>Drops the item; subclasses release their own parts first, then call this.</summary>
		protected virtual void _Destroy() {
			_handler = default(T);
		}

		public void Dispose() {
			if (_destroyed)
				return;
			_destroyed = true;
			_Destroy();
		}
	}
}
