/*
 * Releases the reader's objects for the library's code, which calls Marshal.ReleaseComObject on
 * every item, recipient, attachment and property it is done with: a COM object (an MVCOM COM
 * server) is released through System.Runtime.InteropServices.Marshal; any other object (the
 * managed MVCOM stand-in) has nothing to release and is left to the garbage collector. AddRef gives
 * a COM object that a cloned item shares one more reference, for the clone to release.
 */
namespace Zaltenor.Mail {
	internal static class Marshal {
		internal static int ReleaseComObject(object o) {
			if (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o))
				return System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
			return 0;
		}

		internal static void AddRef(object o) {
			if (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o)) {
				System.IntPtr unknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(o);
				System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(unknown);
				System.Runtime.InteropServices.Marshal.Release(unknown);
			}
		}
	}
}
