/*
 * Stands in for MVCOM's LibraryClass: the library's settings object. It keeps the licence and the
 * formats it is given; the readers write times in their fixed "DD MM YYYY hh mm ss" form.
 */
namespace MVCOM {
	public class LibraryClass : Library {
		private string login;
		private string serial;

		public void SetLicenseInfo(string login, string serial) {
			this.login = login;
			this.serial = serial;
		}

		public string DateFormat { get; set; }

		public string TimeFormat { get; set; }

		public bool UseMAPIIfPossible { get; set; }
	}
}
