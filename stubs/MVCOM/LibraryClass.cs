/*
 * Stands in for MVCOM's LibraryClass: the library's settings object. It needs no licence and keeps
 * the formats it is given; the readers write times in their fixed "DD MM YYYY hh mm ss" form.
 */
namespace MVCOM {
	public class LibraryClass : Library {
		public void SetLicenseInfo(string login, string serial) {
		}

		public string DateFormat { get; set; }

		public string TimeFormat { get; set; }

		public bool UseMAPIIfPossible { get; set; }
	}
}
