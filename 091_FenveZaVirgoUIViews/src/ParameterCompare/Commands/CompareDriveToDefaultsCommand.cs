/*
 * Offers a Project command that, for a selected drive, opens the parameter compare view against
 * defaults. OnCanExecute enables it only when the command parameter is an IDrive. OnExecute
 * chooses between two argument sets. When the drive's OnlineState is Ready and InformUserOfUpload
 * returns true, it calls UploadToFile and passes the resulting file under FileToDefaultsArgument.
 * In any other online state it passes the drive itself under DeviceToDefaultsArgument. Both paths
 * hand the arguments to CompareHelper.DoLaunchView inside a ParameterCompareViewInfo.
 */
using System.Collections.Generic;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;
using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;
using FenveZa.Virgo.UI.Views.ParameterCompare.ViewInfo;
using System.Linq;
using System;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Commands
{
    [ExportCommand(new string[] { "Project" })]
    internal class CompareDriveToDefaultsCommand : ParameterFileCompareCommands
    {
        #region Components

        public CompareDriveToDefaultsCommand()
            : base(SR.CompareWithDefaultsCmdTitle, "Views.Compare.CompareDriveWithDefaults", SR.CompareWithDefaultsCmdTooltip)
        { }

        #endregion

        #region Properties

        // Ordering key among the compare commands. This one is 700; the drive-to-file,
        // file-to-file, file-to-defaults and file-to-drive commands use 600, 500, 400 and 300.
        public override int SortIndex
        {
            get { return 700; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        public override Uri ImageUri
        {
            // Builds the assembly-relative image URI on first access and caches it in _imageUri,
            // so later reads return the same instance.
            get { return _imageUri ?? (_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/CompareDefaults.png")); }
        }

        #endregion

        #region Methods

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext.Parameter is IDrive;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // cast commandContext to Device
            var device = commandContext.Parameter as IDrive;

            // if cast successful
            if (device != null)
            {
                // Starts true so that any state other than Ready keeps the path that passes the
                // drive object itself; only the Ready branch clears it.
                bool uploadFirst = true;

                // Check if online
                var status = device.OnlineState;
                if (status.Equals(OnlineState.Ready)) // if onlinestatus ready
                {
                    // A false result from InformUserOfUpload ends the command before any upload or
                    // view launch.
                    if (!InformUserOfUpload())
                    {
                        return;
                    }
                    uploadFirst = false;
                }

                // plug params in to view
                if (uploadFirst)
                {
                    var arguments = new Dictionary<string, object>()
                        {
                            {CompareHelper.DeviceToDefaultsArgument,device}
                        };

                    CompareHelper.DoLaunchView(commandContext.Parameter, new ParameterCompareViewInfo(device, arguments));
                }
                else //!uploadFirst
                {
                    var parameterFile = UploadToFile(device);
                    // The view opens only when the upload produced a file holding at least one
                    // parameter. A null result or an empty parameter set ends the command without
                    // a message.
                    if (parameterFile != null && parameterFile.Parameters.Count() > 0)
                    {
                        var arguments = new Dictionary<string, object>()
                        {
                            {CompareHelper.FileToDefaultsArgument,parameterFile}
                        };

                        CompareHelper.DoLaunchView(commandContext.Parameter, new ParameterCompareViewInfo(device, arguments));
                    }

                }
            }
        }

        #endregion
    }
}
