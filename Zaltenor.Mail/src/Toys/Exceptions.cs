/*
 * The exceptions of Zaltenor.Toys: an error wrapping its cause, a critical failure, a warning and a
 * cancel by the user.
 */
using System;

namespace Zaltenor.Toys {
	public class ErrorException: Exception {
		public ErrorException(string message, Exception inner): base(message, inner) {
		}
	}

	public class CriticalException: Exception {
		public CriticalException(string message): base(message) {
		}
	}

	public class WarningException: Exception {
		public WarningException(string message): base(message) {
		}
	}

	public class CancelException: Exception {
	}
}
