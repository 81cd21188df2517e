using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.Properties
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
                    resourceMan = new ResourceManager("FenveZa.Virgo.UI.Views.ParameterFileEditor.Properties.SR", typeof(SR).Assembly);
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
        /// Looks up a localized string similar to All Parameters.
        /// </summary>
        internal static string AllParameters
        {
            get { return ResourceManager.GetString("AllParameters", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Custom lists are saved automatically.
        /// </summary>
        internal static string AutoSaveText
        {
            get { return ResourceManager.GetString("AutoSaveText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Are you sure you want to delete all parameters from this file?.
        /// </summary>
        internal static string ConfirmDeleteAllParameters
        {
            get { return ResourceManager.GetString("ConfirmDeleteAllParameters", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Custom List Modified.
        /// </summary>
        internal static string CustomListModified
        {
            get { return ResourceManager.GetString("CustomListModified", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Delete All Parameters.
        /// </summary>
        internal static string DeleteAllTitle
        {
            get { return ResourceManager.GetString("DeleteAllTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The file could not be saved..
        /// </summary>
        internal static string DisplayFailedToSaveDialog_Caption
        {
            get { return ResourceManager.GetString("DisplayFailedToSaveDialog_Caption", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Save Failed.
        /// </summary>
        internal static string DisplayFailedToSaveDialog_Title
        {
            get { return ResourceManager.GetString("DisplayFailedToSaveDialog_Title", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Drive Menus.
        /// </summary>
        internal static string DriveMenusNode
        {
            get { return ResourceManager.GetString("DriveMenusNode", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Drive Properties.
        /// </summary>
        internal static string DrivePropertiesNode
        {
            get { return ResourceManager.GetString("DrivePropertiesNode", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Empty.
        /// </summary>
        internal static string EmptySlot
        {
            get { return ResourceManager.GetString("EmptySlot", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The file does not hold enough information to be edited..
        /// </summary>
        internal static string FileHasInsufficientInfoError
        {
            get { return ResourceManager.GetString("FileHasInsufficientInfoError", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to File Load Error.
        /// </summary>
        internal static string FileLoadErrorTitle
        {
            get { return ResourceManager.GetString("FileLoadErrorTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Macro File Modified.
        /// </summary>
        internal static string MacroFileModified
        {
            get { return ResourceManager.GetString("MacroFileModified", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Menu {0}.
        /// </summary>
        internal static string MenuNumber
        {
            get { return ResourceManager.GetString("MenuNumber", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to {0} - {1}.
        /// </summary>
        internal static string MenuNumberAndName
        {
            get { return ResourceManager.GetString("MenuNumberAndName", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to No parameter file loaded.
        /// </summary>
        internal static string NoParameterFileLoaded
        {
            get { return ResourceManager.GetString("NoParameterFileLoaded", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Options.
        /// </summary>
        internal static string OptionsNode
        {
            get { return ResourceManager.GetString("OptionsNode", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Parameters not available.
        /// </summary>
        internal static string ParametersNotAvailable
        {
            get { return ResourceManager.GetString("ParametersNotAvailable", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The file {0} has been changed outside the editor. Do you want to reload it?.
        /// </summary>
        internal static string ReloadFilePrompt
        {
            get { return ResourceManager.GetString("ReloadFilePrompt", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The file could not be saved, so it was not downloaded to the drive..
        /// </summary>
        internal static string SaveBeforeDownloadFailedText
        {
            get { return ResourceManager.GetString("SaveBeforeDownloadFailedText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The file could not be saved, so its values were not loaded into the drive..
        /// </summary>
        internal static string SaveBeforeLoadFailedText
        {
            get { return ResourceManager.GetString("SaveBeforeLoadFailedText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The file has been modified. Do you want to save the changes?.
        /// </summary>
        internal static string SaveChanges
        {
            get { return ResourceManager.GetString("SaveChanges", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Save Changes.
        /// </summary>
        internal static string SaveChangesTitle
        {
            get { return ResourceManager.GetString("SaveChangesTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Save Error.
        /// </summary>
        internal static string SaveErrorCaption
        {
            get { return ResourceManager.GetString("SaveErrorCaption", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to {0}: {1}.
        /// </summary>
        internal static string SlotNumberAndName
        {
            get { return ResourceManager.GetString("SlotNumberAndName", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to User Notes.
        /// </summary>
        internal static string UserNotesNode
        {
            get { return ResourceManager.GetString("UserNotesNode", resourceCulture); }
        }
    }
}
