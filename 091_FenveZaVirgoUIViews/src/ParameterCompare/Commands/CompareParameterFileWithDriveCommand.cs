/*
 * Compares a selected parameter or macro parameter file with the drive it belongs to.
 * OnIsAvailable restricts the command to the two parameter-file extensions. OnExecute requires the
 * file to exist and resolves the device through CompareHelper.GetDevice. When that device is Ready
 * and the user accepts InformUserOfUpload, the drive's values are uploaded to a file and both
 * paths are compared as files. Otherwise the file object is passed under
 * FileToDriveValuesArgument. Either way, CompareHelper.DoLaunchView opens the view for the device.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Parameters;
using FenveZa.Files;
using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;
using FenveZa.Virgo.UI.Views.ParameterCompare.ViewInfo;
using FenveZa.Devices;
using FenveZa.Core.Data;
using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Files;
using System.Collections.Generic;
using FenveZa.Services.UI.Views;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Commands
{
    /// <summary>
    /// Compare parameter file with drive command.
    /// </summary>
    [ExportCommand(new string[] { "Project" })]
    internal class CompareParameterFileWithDriveCommand : ParameterFileCompareCommands
    {
        #region Components

        public CompareParameterFileWithDriveCommand()
            : base(SR.CompareWithParentDriveCmdTitle, "Views.Compare.CompareWithDrive", SR.CompareWithParentDriveCmdTooltip)
        { }

        #endregion

        #region Properties

        public override int SortIndex
        {
            get { return 300; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        public override Uri ImageUri
        {
            get { return _imageUri ?? (_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/CompareDrive.png")); }
        }

        #endregion

        #region Methods

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Only the type is checked here. A file with no resolvable device still enables the
            // command, but OnExecute then does nothing.
            return commandContext.Parameter is IFileObject;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            if (commandContext.Parameter is IFileObject)
            {
                var extension = Path.GetExtension(((IFileObject)commandContext.Parameter).FilePath);

                if (string.Equals(extension, ParameterFileExtensions.ParameterFile, StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ParameterFileExtensions.MacroParameterFile, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var parent = commandContext.Parameter as IFileObject;

            if (parent != null)
            {
                if (!File.Exists(parent.FilePath))
                {
                    MessageDialog.Warning(SR.SelectedFileNotExistWarning);
                    return;
                }

                // Stays true for any state other than Ready, which selects the path that passes
                // the file object.
                var uploadFirst = true;

                // A null device ends the command silently after the existence check has passed.
                var device = CompareHelper.GetDevice(commandContext.Parameter);

                if (device != null)
                {
                    // Check if online
                    var status = device.OnlineState;
                    // Only Ready leads to the upload prompt; any other online state keeps
                    // uploadFirst true.
                    if (status.Equals(FenveZa.Common.Devices.OnlineState.Ready)) // if onlinestatus ready
                    {
                        // Declining the prompt stops the command with no view.
                        if (!InformUserOfUpload())
                        {
                            return;
                        }
                        uploadFirst = false;
                    }

                    // plug params in to view
                    if (uploadFirst)
                    {
                        // The IFileObject itself is passed here, whereas the drive-to-file command
                        // passes a file-name string under the same key.
                        var arguments = new Dictionary<string, object>()
                        {
                            {CompareHelper.FileToDriveValuesArgument,parent}
                        };

                        CompareHelper.DoLaunchView(device, new ParameterCompareViewInfo(device, arguments));
                    }
                    else //!uploadFirst
                    {
                        var driveFile = UploadToFile(device);
                        // A null upload result ends the command without a view; the parameter
                        // count is not checked.
                        if (driveFile != null)
                        {
                            // The drive's uploaded file is slot 1 and the selected file's path is
                            // slot 2, the same order as in the drive-to-file command.
                            var arguments = new Dictionary<string, object>()
                            {
                                {CompareHelper.FileToFile1Argument,driveFile.FullPath},
                                {CompareHelper.FileToFile2Argument,parent.FilePath}
                            };

                            CompareHelper.DoLaunchView(device, new ParameterCompareViewInfo(device, arguments));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
