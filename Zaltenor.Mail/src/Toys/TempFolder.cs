/*
 * Temporary folders: CreateFolder makes a new, empty folder with a unique name under the system's
 * temp folder and returns its full path.
 */
using System;
using System.IO;

namespace Zaltenor.Toys {
	public static class TempFolder {
		public static string CreateFolder() {
			string path = Path.Combine(Path.GetTempPath(), "Zaltenor_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
