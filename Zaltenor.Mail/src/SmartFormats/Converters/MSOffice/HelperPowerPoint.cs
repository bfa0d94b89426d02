/*
 * The PowerPoint side of Zaltenor.SmartFormats' Office converters: the file formats PowerPoint
 * opens. The conversion itself drives Microsoft Office, which these machines lack, so the factory
 * gives no converter for them.
 */
using System.Collections.Generic;

namespace Zaltenor.SmartFormats.Converters.MSOffice {
	public static class HelperPowerPoint {
		public static IEnumerable<string> GetInFormats() {
			return new[] { "ppt", "pptx", "pptm", "pps", "ppsx", "ppsm", "pot", "potx", "potm" };
		}
	}
}
