using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.Project.ProjectTree.Strings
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
                    resourceMan = new ResourceManager("FenveZa.Virgo.Project.ProjectTree.Strings.SR", typeof(SR).Assembly);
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
        /// Looks up a localized string similar to Project.
        /// </summary>
        internal static string ProjectPanelTitle
        {
            get { return ResourceManager.GetString("ProjectPanelTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The folder name cannot be empty..
        /// </summary>
        internal static string ProjectFolderVisualStructure_IsValidName_Empty
        {
            get { return ResourceManager.GetString("ProjectFolderVisualStructure_IsValidName_Empty", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to A folder with this name already exists here..
        /// </summary>
        internal static string ProjectFolderVisualStructure_IsValidName_Sibling
        {
            get { return ResourceManager.GetString("ProjectFolderVisualStructure_IsValidName_Sibling", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The folder name cannot contain these characters: {0}.
        /// </summary>
        internal static string ProjectFolderVisualStructure_IsValidName_InvalidChars
        {
            get { return ResourceManager.GetString("ProjectFolderVisualStructure_IsValidName_InvalidChars", resourceCulture); }
        }
    }
}
