/*
 * File-name helpers: NormalizeFileName replaces every character that a Windows or Unix file name
 * can't hold (< > : " / \ | ? * and control characters) with an underscore.
 */
using System.Text;

namespace Zaltenor.Toys {
	public class Folders {
		private static readonly char[] _invalid = "<>:\"/\\|?*".ToCharArray();

		public Folders() {
		}

		public string NormalizeFileName(string name) {
			StringBuilder sb = new StringBuilder(name);
			for (int i = 0; i < sb.Length; i++) {
				char c = sb[i];
				if (c < ' ' || System.Array.IndexOf(_invalid, c) >= 0)
					sb[i] = '_';
			}
			return sb.ToString();
		}
	}
}
