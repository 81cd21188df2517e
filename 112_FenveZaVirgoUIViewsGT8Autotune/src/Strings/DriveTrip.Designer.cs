using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Strings
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class DriveTrip
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FenveZa.Virgo.UI.Views.GT8.Autotune.Strings.DriveTrip", typeof(DriveTrip).Assembly)); }
        }

        internal static string ResetTripInstructions
        {
            get { return ResourceManager.GetString("ResetTripInstructions", resourceCulture); }
        }

        internal static string CurrentTripUnknown
        {
            get { return ResourceManager.GetString("CurrentTripUnknown", resourceCulture); }
        }

        internal static string CurrentTripFormatter
        {
            get { return ResourceManager.GetString("CurrentTripFormatter", resourceCulture); }
        }
    }
}
