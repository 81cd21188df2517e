using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.Project.ProjectLandingView.Strings
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Main
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Main()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("FenveZa.Virgo.Project.ProjectLandingView.Strings.Main", typeof(Main).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to Create, open or connect to a project.
        /// </summary>
        internal static string MainSubtitle
        {
            get { return ResourceManager.GetString("MainSubtitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Welcome.
        /// </summary>
        internal static string MainWelcome
        {
            get { return ResourceManager.GetString("MainWelcome", resourceCulture); }
        }
    }
}
