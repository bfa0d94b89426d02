/*
 * The shared user-interface words of Zaltenor.Toys, in plain English; a caller may set other words
 * and then raise LocalizerContext.EventUpdate so that open controls fill their captions again.
 */
namespace Zaltenor.Toys {
	public static class Localizer {
		public static string Error = "Error";
		public static string Ok = "OK";
		public static string Bytes = "bytes";
	}
}
