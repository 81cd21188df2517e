/*
 * Offers a Project command that compares a drive with a parameter file the user picks in an
 * open-file dialog. The dialog starts in the drive's parameter filestore path when the drive
 * exposes that provider, and on the desktop otherwise. After a confirmed selection, the drive's
 * online state decides the arguments. If the drive is Ready and the user accepts
 * InformUserOfUpload, UploadToFile produces a drive file, and both paths go in as
 * FileToFile1Argument and FileToFile2Argument. Otherwise the chosen file name alone goes under
 * FileToDriveValuesArgument. CompareHelper.DoLaunchView then opens the view built from those
 * arguments.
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
using System.Linq;
using FenveZa.Services.UI.Views;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Common.Devices;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Commands
{
    [ExportCommand(new string[] { "Project" })]
    internal class CompareDriveToParameterFileCommand : ParameterFileCompareCommands
    {
        #region Components

        public CompareDriveToParameterFileCommand()
            : base(SR.CompareTwoFileCommandTitle, "Views.Compare.CompareDriveWithFile", SR.CompareToFileCommandTooltip)
        { }

        #endregion

        #region Properties

        public override int SortIndex
        {
            get { return 600; }
        }

        public override bool HasImage
        {
            get { return true; }
        }

        public override Uri ImageUri
        {
            get { return _imageUri ?? (_imageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/Compare.png")); }
        }

        #endregion

        #region Methods

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Enables the command for any IDevice; OnExecute then does nothing unless the
            // parameter is also an IDrive.
            return commandContext.Parameter is IDevice;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var device = commandContext.Parameter as IDrive;
            if (device != null)
            {
                // Filter string for the dialog, so that only parameter-file types are listed.
                string ext = ParameterFileExtensions.ParameterFileFilterText;

                // Base lookup location
                var fsId = FileStoreIdentifiers.ParameterFileStore;

                // Backup lookup location
                var initialPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                // First Lookup up preferred filestore location from device
                var fsProvider = device.TryGetChild<IFilestoreServiceProvider>(fsId);
                // A null provider means the drive has no parameter filestore child, so the desktop
                // path set above stays in force.
                if (fsProvider != null)
                {
                    // If found parameter file store
                    initialPath = fsProvider.Filestore.Path;
                }

                var dialog = new OpenFileDialog()
                {
                    Filter = ext,
                    InitialDirectory = initialPath//files only - nothing to do with selected directory
                };

                bool? result = false;
                try
                {
                    result = dialog.ShowDialog();
                }
                catch (Exception) // Known problem of disconnected mapped drive causing it to blow up
                {
                    // Any exception while showing the dialog is reported as a disconnected-drive
                    // warning, and the command ends without launching the view.
                    MessageDialog.Warning(SR.CompareFailedDriveDisconnected, SR.CompareFileError);
                    return;
                }

                // ShowDialog returns a nullable bool; cancelling or closing gives false or null,
                // and both end the command.
                if (result.HasValue && result.Value == true)
                {
                    // Stays true for any state other than Ready, which selects the path that
                    // passes only the chosen file name.
                    var uploadFirst = true;

                    // Check if online
                    var status = device.OnlineState;
                    if (status.Equals(OnlineState.Ready)) // if onlinestatus ready
                    {
                        // Declining the upload prompt stops the command with no view opened.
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
                            {CompareHelper.FileToDriveValuesArgument,dialog.FileName}
                        };

                        CompareHelper.DoLaunchView(commandContext.Parameter, new ParameterCompareViewInfo(device, arguments));
                    }
                    else //!uploadFirst
                    {
                        var driveFile = UploadToFile(device);

                        // Only a null upload result stops the launch here; the number of
                        // parameters in the file is not checked.
                        if (driveFile != null)
                        {
                            // The uploaded drive file is slot 1 and the user's chosen file is slot
                            // 2 of the file-to-file comparison.
                            var arguments = new Dictionary<string, object>()
                            {
                                {CompareHelper.FileToFile1Argument, driveFile.FullPath},
                                {CompareHelper.FileToFile2Argument, dialog.FileName}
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
