using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.Project.Dialogs.Strings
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

        internal SR()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("FenveZa.Virgo.Project.Dialogs.Strings.SR", typeof(SR).Assembly);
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
        /// Looks up a localized string similar to Please enter a drive name..
        /// </summary>
        internal static string NewDriveValidator_NameEmpty
        {
            get { return ResourceManager.GetString("NewDriveValidator_NameEmpty", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The drive name must not contain any of these characters: {0}.
        /// </summary>
        internal static string NewDriveValidator_NameInvalidCharacters
        {
            get { return ResourceManager.GetString("NewDriveValidator_NameInvalidCharacters", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Please select a drive type and version..
        /// </summary>
        internal static string NewDriveValidator_NoClassifier
        {
            get { return ResourceManager.GetString("NewDriveValidator_NoClassifier", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Please select a mode..
        /// </summary>
        internal static string NewDriveValidator_NoMode
        {
            get { return ResourceManager.GetString("NewDriveValidator_NoMode", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Please select a region..
        /// </summary>
        internal static string NewDriveValidator_NoRegion
        {
            get { return ResourceManager.GetString("NewDriveValidator_NoRegion", resourceCulture); }
        }
    }
}
