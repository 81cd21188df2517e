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
    internal class DriveModelPickerDialog
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal DriveModelPickerDialog()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("FenveZa.Virgo.Project.Dialogs.Strings.DriveModelPickerDialog", typeof(DriveModelPickerDialog).Assembly);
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
        /// Looks up a localized string similar to Please select a model..
        /// </summary>
        internal static string ModelWarningNotSpecified
        {
            get { return ResourceManager.GetString("ModelWarningNotSpecified", resourceCulture); }
        }
    }
}
