/*
 * Names a folder inside a mail container file, with a flag for recursion, and converts it to and
 * from the text form "file::folder|T" (or "|F" when not recursive). It also has backslash helpers
 * that join folder paths and take their last segment.
 */
using System;
using Zaltenor.Toys;

namespace Zaltenor.Mail {
	public class MailContainerPath {
		public string FilePath;
		public string Folder;
		public bool Recursively;

		public MailContainerPath() {
			Assign(string.Empty, string.Empty, false);
		}

		public MailContainerPath(string file) {
			Assign(file, "\\", false);
		}

		public MailContainerPath(string file, string folder) {
			Assign(file, folder, false);
		}

		public MailContainerPath(string file, string folder, bool recursively) {
			Assign(file, folder, recursively);
		}

		public void Assign(string file, string folder, bool recursively) {
			FilePath = file;
			// A null or empty folder becomes the root "\".
			Folder = string.IsNullOrEmpty(folder) ? @"\" : folder;
			Recursively = recursively;
		}

		override public string ToString() {
			return MakeString(FilePath, Folder, Recursively);
		}

		public static string MakeString(string file, string folder, bool recursively) {
			string str = file;
			if (string.IsNullOrEmpty(folder))
				str += @"::\";
			else
				str += @"::" + folder;
			str += @"|" + (recursively ? "T" : "F");
			return str;
		}

		public static MailContainerPath Parse(string path) {
			MailContainerPath p;
			// "::" must follow at least one character; when it is missing or at index 0 the result
			// is null.
			int fileEnd = path.IndexOf(@"::");
			if (fileEnd <= 0)
				return null;
			else {
				p = new MailContainerPath();
				p.FilePath = path.Substring(0, fileEnd);
				int flagStart = path.IndexOf(@"|", fileEnd);
				// "a.pst::\Inbox|T" gives FilePath "a.pst", Folder "\Inbox" and Recursively true;
				// any flag character other than 'T' means not recursive.
				fileEnd += 2;
				if (flagStart > 0 && flagStart < (path.Length - 1)) {
					p.Recursively = path[flagStart + 1] == 'T';
					p.Folder = path.Substring(fileEnd, flagStart - fileEnd);
				}
				else {
					p.Folder = path.Substring(fileEnd);
				}
			}
			return p;
		}

		public static bool TryParse(string path, out MailContainerPath out_path) {
			out_path = Parse(path);
			return null != out_path;
		}

		/// <summary>
		/// Joins with exactly one backslash at the seam: "a\" with "\b", "a" with "\b" and "a" with
		/// "b" all give "a\b".
		/// </summary>
		public static string CombinePath(string path1, string path2) {
			string seed = path1;
			if (seed.EndsWith(@"\")) {
				if (path2.StartsWith(@"\"))
					seed += path2.Substring(1);
				else
					seed += path2;
			}
			else if (path2.StartsWith(@"\")) {
				seed += path2;
			}
			else
				seed += @"\" + path2;
			return seed;
		}

		public static string GetLastFolder(string path) {
			string folder;
			// "\Inbox\Sub" gives "Sub"; a path ending in a backslash gives an empty string, and a
			// path without one is returned whole.
			int iLastLevel = path.LastIndexOf('\\');
			if (iLastLevel >= 0)
				folder = path.Substring(iLastLevel + 1);
			else
				folder = path;
			return folder;
		}
	}
}
