/*
 * Reads localized gauge strings through a ResourceManager that is created on the first call and
 * reused afterwards.
 */
using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>Reads the Gauge assembly's string resources (Resources.resx beside this file).</summary>
	internal static class ResourceHelper {

		public const string CircularPointerMarker_MarkerTypeProperty = "CircularPointerMarker_MarkerTypeProperty";

		private static ResourceManager resourceManager;

		public static string GetResourceString(string name) {
			if (resourceManager == null)
				resourceManager = new ResourceManager("QuaneniaSoftware.Windows.Controls.Gauge.Resources", typeof(ResourceHelper).Assembly);
			// Each call uses the current UI culture. A key with no entry gives null.
			return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
		}
	}
}
