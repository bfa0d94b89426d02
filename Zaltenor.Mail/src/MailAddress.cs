/*
 * Holds one mail participant (display name, address and address type) and a list of them, and
 * turns them into display text and into a compact comma and bar separated text form. The static
 * PackToString and UnpackFromString methods define that text form, and MailAddresses builds on
 * them by joining entries with '|'.
 */
using System;
using System.Collections.Generic;

namespace Zaltenor.Mail {
	public class MailAddress {
		private string _name;
		private string _address;
		private MailAddressType _type;

		public MailAddress() {
			this._name = null;
			this._address = null;
			this._type = MailAddressType.SMTP;
		}

		public MailAddress(string name, string address, MailAddressType type) {
			this._name = name;
			this._address = address;
			this._type = type;
		}

		public string Name { get { return this._name; } set { this._name = value; } }
		public string Address { get { return this._address; } set { this._address = value; } }
		public MailAddressType Type { get { return this._type; } set { this._type = value; } }

		public override string ToString() {
			string addr_str;
			if (string.IsNullOrEmpty(this._name) || 0 ==
				string.Compare(this._name, this._address)) {
				addr_str = this._address;
			}
			else {
				addr_str = this._name;
				if (MailAddressType.SMTP == Type &&
					!string.IsNullOrEmpty(this._address))
					addr_str += " <" + this._address + ">";
			}
			return addr_str;
		}

		public static string PackToString(string name, string address, MailAddressType type) {
			string packed;
			if (MailAddressType.SMTP == type && !string.IsNullOrEmpty(address))
				packed = name + "," + address + "," + type.ToString();
			else
				packed = name + "," + type.ToString();
			return packed;
		}

		public string PackToString() {
			return MailAddress.PackToString(this.Name, this.Address, this.Type);
		}

		public static MailAddress UnpackFromString(string address) {
			string[] items = address.Split(new char[] { ',' });
			// Three-field text (name, address, type) and the two-field text that PackToString
			// writes without an address (name, type) are accepted; other field counts, such as
			// names or addresses that contain a comma, give null here.
			if (3 != items.Length && 2 != items.Length)
				return null;
			else {
				MailAddressType type = MailAddressType.SMTP;
				// When the type text is not a MailAddressType name, the type stays SMTP.
				try {
					type = (MailAddressType)Enum.Parse(typeof(MailAddressType), items[items.Length - 1]);
				}
				catch {

				}
				return new MailAddress(items[0], 3 == items.Length ? items[1] : string.Empty, type);
			}
		}
	}

	public class MailAddresses : List<MailAddress> {
		public override string ToString() {
			string addresses = "";
			foreach(MailAddress addr in this) {
				if (!string.IsNullOrEmpty(addresses))
					addresses += "; ";
				addresses += addr.ToString();
			}
			return addresses;
		}

		public string PackNamesToString(string delimiter = "+") {
			string names = "";
			foreach (MailAddress addr in this) {
				if (!string.IsNullOrEmpty(names))
					names += delimiter;
				names += addr.Name;
			}
			return names;
		}

		public string PackAddressesToString(string delimiter = "+") {
			string addresses = "";
			foreach (MailAddress addr in this) {
				if (!string.IsNullOrEmpty(addresses))
					addresses += delimiter;
				// Non-SMTP entries and entries without an address add no address text.
				if (MailAddressType.SMTP == addr.Type &&
					!string.IsNullOrEmpty(addr.Address))
					addresses += addr.Address.ToString();
			}
			return addresses;
		}

		public string PackToString() {
			string packed = "";
			foreach(MailAddress a in this) {
				if (!string.IsNullOrEmpty(packed))
					packed += "|";
				packed += a.PackToString();
			}
			return packed;
		}

		/// <summary>
		/// Each '|' piece is unpacked on its own, and pieces that give null are skipped, so the
		/// result may hold fewer entries than the packed text.
		/// </summary>
		public static MailAddresses UnpackFromString(string addresses) {
			MailAddresses items = new MailAddresses();
			foreach(string addr in addresses.Split(new char[] { '|' })) {
				MailAddress ma = MailAddress.UnpackFromString(addr);
				if (null != ma)
					items.Add(ma);
			}
			return items;
		}
	}
}
