/*
 * The header of one message, which is also its link: size, subject, sender, recipients, delivery
 * and submit times, attachments flag, the sub-format (OST for a PST-format file with the OST
 * extension, else the source format) and the folder path inside a container. The ...UTC times are
 * the reader's UTC times, DateTime.MinValue when none was read; DeliveryTime and SubmitTime give
 * them in local time. PackHeaderToString packs every field into one text, times in the header's
 * date format; MailItem's equality rests on it.
 */
using System;
using System.Text;

namespace Zaltenor.Mail {
	public class MailHeader: MailLink {
		private string _dateFormat;
		private MailFileFormat? _subFormat;

		public MailHeader(string dateFormat) {
			_dateFormat = dateFormat;
		}

		public int Size { get; set; }
		public string Subject { get; set; }
		public MailAddress From { get; set; }
		public MailAddresses To { get; set; }
		public MailAddresses CC { get; set; }
		public MailAddresses BCC { get; set; }
		public DateTime DeliveryTimeUTC { get; set; }
		public DateTime SubmitTimeUTC { get; set; }
		public bool HasAttachments { get; set; }
		public string InternalPath { get; set; }

		public MailFileFormat SourceSubFormat {
			get { return _subFormat ?? SourceFormat; }
			set { _subFormat = value; }
		}

		public bool HasDeliveryTime {
			get { return DeliveryTimeUTC != DateTime.MinValue; }
		}

		public DateTime DeliveryTime {
			get { return _ToLocal(DeliveryTimeUTC); }
		}

		public bool HasSubmitTime {
			get { return SubmitTimeUTC != DateTime.MinValue; }
		}

		public DateTime SubmitTime {
			get { return _ToLocal(SubmitTimeUTC); }
		}

		private static DateTime _ToLocal(DateTime utc) {
			if (utc == DateTime.MinValue)
				return utc;
			return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
		}

		public string PackHeaderToString() {
			StringBuilder sb = new StringBuilder();
			sb.Append(SourcePath).Append('\t').Append(EntryId).Append('\t')
				.Append(SourceFormat).Append('\t').Append(SourceSubFormat).Append('\t')
				.Append(InternalPath).Append('\t').Append(Size).Append('\t')
				.Append(Subject).Append('\t')
				.Append(From != null ? From.PackToString() : "").Append('\t')
				.Append(To != null ? To.PackToString() : "").Append('\t')
				.Append(CC != null ? CC.PackToString() : "").Append('\t')
				.Append(BCC != null ? BCC.PackToString() : "").Append('\t')
				.Append(DeliveryTimeUTC.ToString(_dateFormat)).Append('\t')
				.Append(SubmitTimeUTC.ToString(_dateFormat)).Append('\t')
				.Append(HasAttachments);
			return sb.ToString();
		}
	}
}
