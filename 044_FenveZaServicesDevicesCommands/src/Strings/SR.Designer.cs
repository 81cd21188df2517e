namespace FenveZa.Services.Devices.Commands.Strings
{
    /// <summary>
    /// Localized resource class
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class SR
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Services.Devices.Commands.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Mode.
        /// </summary>
        internal static string ChangeModeCommand_Title
        {
            get
            {
                return ResourceManager.GetString("ChangeModeCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Update mode.
        /// </summary>
        internal static string ChangeModeCommand_ToolTip
        {
            get
            {
                return ResourceManager.GetString("ChangeModeCommand_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to failed.
        /// </summary>
        internal static string CommandInProgressDialog_Failed
        {
            get
            {
                return ResourceManager.GetString("CommandInProgressDialog_Failed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to in progress, please wait....
        /// </summary>
        internal static string CommandInProgressDialog_InProgress
        {
            get
            {
                return ResourceManager.GetString("CommandInProgressDialog_InProgress", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Started communications.
        /// </summary>
        internal static string ConnectionChangeCommand_Title
        {
            get
            {
                return ResourceManager.GetString("ConnectionChangeCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Start Communications.
        /// </summary>
        internal static string ConnectionChangeCommand_Tooltip
        {
            get
            {
                return ResourceManager.GetString("ConnectionChangeCommand_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Load defaults.
        /// </summary>
        internal static string DefaultCommand_Title
        {
            get
            {
                return ResourceManager.GetString("DefaultCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Load defaults for all parameters.
        /// </summary>
        internal static string DefaultCommand_ToolTip
        {
            get
            {
                return ResourceManager.GetString("DefaultCommand_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Are you sure you want to load default parameters onto the drive?.
        /// </summary>
        internal static string DefaultCommandParams_ConfirmQuestion
        {
            get
            {
                return ResourceManager.GetString("DefaultCommandParams_ConfirmQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Are you sure you want to set parameters and user program to defaults?.
        /// </summary>
        internal static string DefaultCommandParamsAndProgram_ConfirmQuestion
        {
            get
            {
                return ResourceManager.GetString("DefaultCommandParamsAndProgram_ConfirmQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Do not remove power to drive whilst saving is in progress..
        /// </summary>
        internal static string DoNotRemovePower
        {
            get
            {
                return ResourceManager.GetString("DoNotRemovePower", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Resetting Drive....
        /// </summary>
        internal static string DriveResetTextCommand
        {
            get
            {
                return ResourceManager.GetString("DriveResetTextCommand", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to The device does not have a valid command handler associated with this command..
        /// </summary>
        internal static string NoCommandHandlerException
        {
            get
            {
                return ResourceManager.GetString("NoCommandHandlerException", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to No command handler exception.
        /// </summary>
        internal static string NoCommandHandlerExceptionTitle
        {
            get
            {
                return ResourceManager.GetString("NoCommandHandlerExceptionTitle", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Save.
        /// </summary>
        internal static string NvSaveCommand_Title
        {
            get
            {
                return ResourceManager.GetString("NvSaveCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Seat parameters.
        /// </summary>
        internal static string NVSaveCommand_ToolTip
        {
            get
            {
                return ResourceManager.GetString("NVSaveCommand_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Saving parameters....
        /// </summary>
        internal static string NVSaveTextCommand
        {
            get
            {
                return ResourceManager.GetString("NVSaveTextCommand", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Rename.
        /// </summary>
        internal static string RenameDriveCommand_Title
        {
            get
            {
                return ResourceManager.GetString("RenameDriveCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Rename the drive.
        /// </summary>
        internal static string RenameDriveCommand_ToolTip
        {
            get
            {
                return ResourceManager.GetString("RenameDriveCommand_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Remove Slot.
        /// </summary>
        internal static string RemoveOption_Title
        {
            get
            {
                return ResourceManager.GetString("RemoveOption_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Remove an Option from the drive.
        /// </summary>
        internal static string RemoveOption_ToolTip
        {
            get
            {
                return ResourceManager.GetString("RemoveOption_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Reset.
        /// </summary>
        internal static string ResetCommand_Title
        {
            get
            {
                return ResourceManager.GetString("ResetCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Reset the device.
        /// </summary>
        internal static string ResetCommand_ToolTip
        {
            get
            {
                return ResourceManager.GetString("ResetCommand_ToolTip", resourceCulture);
            }
        }
    }
}
