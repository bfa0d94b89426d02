/*
 * Tells controls that the localized strings have changed: controls subscribe to EventUpdate and
 * refill their captions; Update raises it (sender null) on the caller's thread.
 */
using System;

namespace Zaltenor.Toys {
	public static class LocalizerContext {
		public static event EventHandler EventUpdate;

		public static void Update() {
			EventHandler handler = EventUpdate;
			if (handler != null)
				handler(null, EventArgs.Empty);
		}
	}
}
