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

        internal static string Dialog_OkLabel
        {
            get { return ResourceManager.GetString("Dialog_OkLabel", resourceCulture); }
        }

        internal static string Dialog_CancelLabel
        {
            get { return ResourceManager.GetString("Dialog_CancelLabel", resourceCulture); }
        }

        internal static string Dialog_CancelToolTip
        {
            get { return ResourceManager.GetString("Dialog_CancelToolTip", resourceCulture); }
        }

        internal static string NewDriveDialog_Title
        {
            get { return ResourceManager.GetString("NewDriveDialog_Title", resourceCulture); }
        }

        internal static string NewDriveDialog_OkLabel
        {
            get { return ResourceManager.GetString("NewDriveDialog_OkLabel", resourceCulture); }
        }

        internal static string NewDriveDialog_OkToolTip
        {
            get { return ResourceManager.GetString("NewDriveDialog_OkToolTip", resourceCulture); }
        }

        internal static string DriveModelPickerDialog_Title
        {
            get { return ResourceManager.GetString("DriveModelPickerDialog_Title", resourceCulture); }
        }

        internal static string DriveModelPickerDialog_OkToolTip
        {
            get { return ResourceManager.GetString("DriveModelPickerDialog_OkToolTip", resourceCulture); }
        }

        internal static string OnlineResolverDialog_Title
        {
            get { return ResourceManager.GetString("OnlineResolverDialog_Title", resourceCulture); }
        }

        internal static string OnlineResolverDialog_OkLabel
        {
            get { return ResourceManager.GetString("OnlineResolverDialog_OkLabel", resourceCulture); }
        }

        internal static string OnlineResolverDialog_OkToolTip
        {
            get { return ResourceManager.GetString("OnlineResolverDialog_OkToolTip", resourceCulture); }
        }

        internal static string OnlineResolverDialog_CancelToolTip
        {
            get { return ResourceManager.GetString("OnlineResolverDialog_CancelToolTip", resourceCulture); }
        }
    }
}
