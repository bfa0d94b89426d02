/*
 * Stand-in for WMI's System.Management (ManagementObjectSearcher, ManagementObjectCollection,
 * ManagementObject), which Mono has but does not implement. It answers the attached-drives
 * dialog's queries from this machine's own drives (DriveInfo.GetDrives()): every drive is a
 * Win32_LogicalDisk named after its root; a removable drive (DriveType.Removable, or on Linux, where
 * Mono never reports that type, one mounted under /media/ or /run/media/) is also a USB
 * Win32_DiskDrive with one Win32_DiskPartition joined to that logical disk; a network drive is a Win32_MappedLogicalDisk
 * whose ProviderName is its root path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management {
	public class ManagementObjectSearcher : IDisposable {
		readonly string query;

		public ManagementObjectSearcher(string queryString) {
			query = queryString;
		}

		/// <summary>The scope is ignored: every class answered here lives in root\CIMV2.</summary>
		public ManagementObjectSearcher(string scope, string queryString) : this(queryString) {
		}

		/// <summary>The objects that the query selects, read afresh from the drives on each call.</summary>
		public ManagementObjectCollection Get() {
			var all = new List<ManagementObject>();
			var drives = DriveInfo.GetDrives();
			for (int i = 0; i < drives.Length; i++) {
				var id = drives[i].Name.TrimEnd('\\');
				var disk = @"\\.\PHYSICALDRIVE" + i;
				var partition = "Disk #" + i + ", Partition #0";
				bool removable = drives[i].DriveType == DriveType.Removable || drives[i].Name.StartsWith("/media/") || drives[i].Name.StartsWith("/run/media/");
				all.Add(new ManagementObject("Win32_LogicalDisk", removable ? "Win32_LogicalDiskToPartition " + partition : null, "DeviceID", id, "Name", id));
				if (drives[i].DriveType == DriveType.Network)
					all.Add(new ManagementObject("Win32_MappedLogicalDisk", null, "DeviceID", id, "Name", id, "ProviderName", drives[i].Name));
				if (removable) {
					all.Add(new ManagementObject("Win32_DiskDrive", null, "DeviceID", disk, "MediaType", "Removable Media", "InterfaceType", "USB"));
					all.Add(new ManagementObject("Win32_DiskPartition", "Win32_DiskDriveToDiskPartition " + disk, "DeviceID", partition));
				}
			}
			// "associators of {Class.DeviceID='x'} where AssocClass = A", or "select ... from Class [where Name='x']".
			var m = Regex.Match(query, @"associators of \{\w+\.DeviceID='([^']*)'\}\s*where AssocClass = (\w+)", RegexOptions.IgnoreCase);
			if (m.Success)
				return new ManagementObjectCollection(all.Where(o => o.Association == m.Groups[2].Value + " " + m.Groups[1].Value));
			m = Regex.Match(query, @"from (\w+)(?: where Name='([^']*)')?", RegexOptions.IgnoreCase);
			return new ManagementObjectCollection(all.Where(o => o.ClassName.Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)
				&& (!m.Groups[2].Success || (string)o["Name"] == m.Groups[2].Value)));
		}

		public void Dispose() {
		}
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable {
		readonly List<ManagementObject> objects;

		internal ManagementObjectCollection(IEnumerable<ManagementObject> objects) {
			this.objects = objects.ToList();
		}

		public IEnumerator GetEnumerator() {
			return objects.GetEnumerator();
		}

		public void Dispose() {
		}
	}

	public class ManagementObject : IDisposable {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		internal readonly string ClassName;
		/// <summary>The association class and the DeviceID of the object that this one is an associator of, or null.</summary>
		internal readonly string Association;

		internal ManagementObject(string className, string association, params string[] namesAndValues) {
			ClassName = className;
			Association = association;
			for (int i = 0; i < namesAndValues.Length; i += 2)
				properties[namesAndValues[i]] = namesAndValues[i + 1];
		}

		public object this[string propertyName] {
			get { return properties[propertyName]; }
		}

		public void Dispose() {
		}
	}
}
