/*
 * Opens the drive's online user manual in the default browser, picking the page from the device
 * passed as the command parameter. OnExecute appends a folder name to a fixed base address and
 * hands it to WebUriLauncher. Any exception is logged and shown in an error dialog.
 */
using System;
using System.ComponentModel.Composition;
using System.Security.Permissions;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Virgo.Drive.UniM.Strings;
using FenveZa.Web;

namespace FenveZa.Virgo.Drive.UniM.Commands
{
    [ExportCommand]
    public sealed class OpenDriveManualUrlCommand : Command
    {
        /// <summary>
        /// The device folder name is appended directly to this base, so the trailing slash must
        /// stay.
        /// </summary>
        private const string ManualsBaseUrl = "https://manuals.example/en/drives/Downloads/User-Guides-and-Software/";

        public OpenDriveManualUrlCommand() : base(SR.OpenManualCommandTitle, "OpenDriveManualURLCommand", typeof(Command), SR.OpenManualCommandTooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/ManualCommand.png");
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // The command is always enabled; with no device parameter it still opens the base
            // page.
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            try
            {
                string url = ManualsBaseUrl;

                // Any parameter that is not an IDevice falls back to the bare base address.
                IDevice device = commandContext.Parameter as IDevice;

                if (device != null)
                {
                    if (Devices.Products.IsFamily(device.Classifier, 2))
                    {
                        // Installation folder of this family was renamed
                        url += "Commander-S";
                    }
                    else
                    {
                        // Spaces become hyphens, so a device name "A B C" yields the folder
                        // "A-B-C".
                        url += device.Classifier.DeviceName.Replace(" ", "-");
                    }
                }

                // Launch in default browser
                WebUriLauncher.Launch(url);
            }
            catch (Exception ex)
            {
                // The exception text fills the {0} slot of the localized failure message, and the
                // same text is logged and shown.
                string s = string.Format(SR.OpenManualFailMsg, ex.Message);
                Logger.Error(s);

                // Not going through message service
                MessageDialog.Error(s);
            }
        }
    }
}
