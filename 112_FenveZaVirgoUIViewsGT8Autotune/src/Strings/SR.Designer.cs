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
    internal class SR
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FenveZa.Virgo.UI.Views.GT8.Autotune.Strings.SR", typeof(SR).Assembly)); }
        }

        internal static string ToolTitle
        {
            get { return ResourceManager.GetString("ToolTitle", resourceCulture); }
        }

        internal static string ToolDescription
        {
            get { return ResourceManager.GetString("ToolDescription", resourceCulture); }
        }

        internal static string ParameterSaverSubtitle
        {
            get { return ResourceManager.GetString("ParameterSaverSubtitle", resourceCulture); }
        }
    }
}
