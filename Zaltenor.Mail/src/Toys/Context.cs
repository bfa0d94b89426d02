/*
 * The running context of a long job: Yield lets the user interface breathe between steps. On a
 * thread that runs a Windows Forms message loop it handles the waiting messages; on any other
 * thread it gives the processor to another thread.
 */
using System.Threading;
using System.Windows.Forms;

namespace Zaltenor.Toys {
	public static class Context {
		public static void Yield() {
			if (Application.MessageLoop)
				Application.DoEvents();
			else
				Thread.Yield();
		}
	}
}
