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
    internal class ConfigPage
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FenveZa.Virgo.UI.Views.GT8.Autotune.Strings.ConfigPage", typeof(ConfigPage).Assembly)); }
        }

        internal static string DriveModeChangedMessage
        {
            get { return ResourceManager.GetString("DriveModeChangedMessage", resourceCulture); }
        }
    

        internal static string AutotuneTestSubtitleForElevatorDrives
        {
            get { return ResourceManager.GetString("AutotuneTestSubtitleForElevatorDrives", resourceCulture); }
        }

        internal static string AutotuneTestSubtitleForF600Drives
        {
            get { return ResourceManager.GetString("AutotuneTestSubtitleForF600Drives", resourceCulture); }
        }

        internal static string AutotuneTestSubtitleForNonElevatorDrives
        {
            get { return ResourceManager.GetString("AutotuneTestSubtitleForNonElevatorDrives", resourceCulture); }
        }

        internal static string SafetyAdviceForBasic
        {
            get { return ResourceManager.GetString("SafetyAdviceForBasic", resourceCulture); }
        }

        internal static string SafetyAdviceForImproved
        {
            get { return ResourceManager.GetString("SafetyAdviceForImproved", resourceCulture); }
        }

        internal static string SafetyAdviceForStationary
        {
            get { return ResourceManager.GetString("SafetyAdviceForStationary", resourceCulture); }
        }

        internal static string SafetyAdviceForRotating
        {
            get { return ResourceManager.GetString("SafetyAdviceForRotating", resourceCulture); }
        }

        internal static string SafetyAdviceForMechanical
        {
            get { return ResourceManager.GetString("SafetyAdviceForMechanical", resourceCulture); }
        }

        internal static string SafetyAdviceForLocked
        {
            get { return ResourceManager.GetString("SafetyAdviceForLocked", resourceCulture); }
        }

        internal static string SafetyAdviceForFullStationary
        {
            get { return ResourceManager.GetString("SafetyAdviceForFullStationary", resourceCulture); }
        }
    }
}
