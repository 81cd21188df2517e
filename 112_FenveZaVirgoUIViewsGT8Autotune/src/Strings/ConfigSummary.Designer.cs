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
    internal class ConfigSummary
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FenveZa.Virgo.UI.Views.GT8.Autotune.Strings.ConfigSummary", typeof(ConfigSummary).Assembly)); }
        }

        internal static string ExpanderTitle
        {
            get { return ResourceManager.GetString("ExpanderTitle", resourceCulture); }
        }

        internal static string ExpanderSubtitle
        {
            get { return ResourceManager.GetString("ExpanderSubtitle", resourceCulture); }
        }

        internal static string ExpanderToolTip
        {
            get { return ResourceManager.GetString("ExpanderToolTip", resourceCulture); }
        }

        internal static string AutotuneTestLabel
        {
            get { return ResourceManager.GetString("AutotuneTestLabel", resourceCulture); }
        }

        internal static string RotationLabel
        {
            get { return ResourceManager.GetString("RotationLabel", resourceCulture); }
        }

        internal static string MotorParameterSetLabel
        {
            get { return ResourceManager.GetString("MotorParameterSetLabel", resourceCulture); }
        }
    }
}
