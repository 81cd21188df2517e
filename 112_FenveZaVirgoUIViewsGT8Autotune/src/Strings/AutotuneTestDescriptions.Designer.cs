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
    internal class AutotuneTestDescriptions
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FenveZa.Virgo.UI.Views.GT8.Autotune.Strings.AutotuneTestDescriptions", typeof(AutotuneTestDescriptions).Assembly)); }
        }

        internal static string OpenLoopStationary
        {
            get { return ResourceManager.GetString("OpenLoopStationary", resourceCulture); }
        }

        internal static string OpenLoopRotating
        {
            get { return ResourceManager.GetString("OpenLoopRotating", resourceCulture); }
        }

        internal static string RfcaStationary
        {
            get { return ResourceManager.GetString("RfcaStationary", resourceCulture); }
        }

        internal static string RfcaRotating
        {
            get { return ResourceManager.GetString("RfcaRotating", resourceCulture); }
        }

        internal static string RfcaMechanical
        {
            get { return ResourceManager.GetString("RfcaMechanical", resourceCulture); }
        }

        internal static string RfcsStationary
        {
            get { return ResourceManager.GetString("RfcsStationary", resourceCulture); }
        }

        internal static string RfcsRotating
        {
            get { return ResourceManager.GetString("RfcsRotating", resourceCulture); }
        }

        internal static string RfcsMechanical
        {
            get { return ResourceManager.GetString("RfcsMechanical", resourceCulture); }
        }

        internal static string RfcsLocked
        {
            get { return ResourceManager.GetString("RfcsLocked", resourceCulture); }
        }

        internal static string RegenStationary
        {
            get { return ResourceManager.GetString("RegenStationary", resourceCulture); }
        }
    }
}
