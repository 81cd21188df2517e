/*
 * Copies the user program, or a boot application for option modules, from an online device to a PC
 * file. OnExecute checks that a program exists and derives the extension and a default folder
 * under the parent drive's directory. It then proposes a file name that avoids existing files,
 * asks the user for a save path and passes that path to the shared simple transfer dialog.
 */
using System;
using System.IO;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.General;
using FenveZa.Transfers;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    [ExportCommand]
    internal sealed class UploadUserProgramCommand : UserProgramCommand
    {
        public override int SortIndex { get { return 1200; } }
        private const string ProjectFolderName = "User Programs";

        /// <summary>
        /// Supplied by MEF; provides the save dialog used in OnExecute.
        /// </summary>
        [Import]
        private ITransferFileSaver _transferFileOpener;

        #region Constructor

        public UploadUserProgramCommand() :
            base(SR.UploadUserProgramCmdText, "UploadUserProgramCommand", typeof(DeviceControlCommand), "")
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/UploadUserProgramCommand.png");
        }

        #endregion

        #region Properties

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return IsUserProgramCommandAvailable(DeviceControlCommand.GetDriveOrOption(commandContext.Parameter));
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            IDevice deviceOrOption = DeviceControlCommand.GetDriveOrOption(commandContext.Parameter);
            return (deviceOrOption == null) ? false : deviceOrOption.OnlineState == Common.Devices.OnlineState.Online;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // The availability checks use GetDriveOrOption, but here the device comes from
            // GetDevice.
            IDevice drive = DeviceControlCommand.GetDevice(commandContext.Parameter);

            if (DoesApplicationExist(drive))
            {
                // Drives use the drive extension and anything else the UBA extension; the same
                // value later replaces whatever extension the user typed.
                string ext = (drive is IDrive) ? GetDriveFileExtension(drive) : GetUbaFileExtension(drive);
                string defaultFilename = string.Empty;
                string folder = string.Empty;
                // For an option module the folder lives under its parent drive; with no parent
                // drive the folder stays empty and no initial directory is passed to the dialog.
                IDrive parentDrive = (drive is IOption optn) ? optn.ParentDrive : drive as IDrive;
                if (parentDrive != null)
                {
                    folder = Path.Combine(parentDrive.DirectoryName, ProjectFolderName);
                    try
                    {
                        // A failure to create the folder is logged, and the command goes on with
                        // the folder path anyway.
                        Directory.CreateDirectory(folder);
                    }
                    catch (Exception e)
                    {
                        Command.Logger.Error(e);
                    }
                }
                //default filename to compose continuous count for files, if there are existing ones
                defaultFilename = GenerateDeviceFilename(drive, folder, ext);

                var type = drive is IOption ? TransferType.BootApp : TransferType.UserProgram;

                // An empty result means the user cancelled, and then nothing is transferred.
                string fileToSave = _transferFileOpener.GetUserSelectedSavePath(type, defaultFilename, folder);

                if (!string.IsNullOrEmpty(fileToSave))
                {
                    fileToSave = Path.ChangeExtension(fileToSave, ext);

                    // Transfer file from drive to PC
                    if (TransferUserProgramFile(drive, fileToSave, type))
                    {
                        // Logged when the transfer succeeded or was cancelled by the user, since
                        // TransferUserProgramFile returns true for both.
                        Command.Logger.Info(@"File upload to " + fileToSave);
                    }
                }
            }
            else
            {
                DisplayNoProgramMessage();
            }
        }

        private static string GenerateDeviceFilename(IDevice device, string folder, string ext)
        {
            // The base name is the display name, or a fixed fallback by device kind when that is
            // empty. If the file exists, suffixes 01 to 19 are tried in turn; with Pump+ext and
            // Pump01+ext present the result is Pump02+ext. The search stops at 19 even if that
            // name is taken.
            var defaultFilename = string.IsNullOrEmpty(device.DisplayName) ? (device is IOption ? @"UserBootApplication" : @"Application") : device.DisplayName;
            var fileBaseName = defaultFilename;
            defaultFilename += ext;

            string path = Path.Combine(folder, defaultFilename);
            try
            {
                for (int i = 1; (File.Exists(path)) && (i < 20); i++)
                {
                    defaultFilename = $"{fileBaseName}{i:D2}{ext}";
                    path = Path.Combine(folder, defaultFilename);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and the fixed fallback name plus extension is returned,
                // without a folder.
                Command.Logger.Error(e);

                defaultFilename = device is IOption ? @"UserBootApplication" : @"Application";
                return Path.Combine(defaultFilename + ext);
            }

            return defaultFilename;
        }

        private static bool TransferUserProgramFile(IDevice device, string filePath, TransferType transferType)
        {
            Requires.NotNull(device, nameof(device));
            Requires.NotNull(filePath, nameof(filePath));

            // Confirm the transfer and show success/failure
            var transferDialog = Core.IoC.GetInstance<ISimpleTransferDialog>();

            // The dialog is resolved from the IoC container on each call and runs the upload
            // itself, showing errors and completion to the user.
            var result = transferDialog.TransferFile(transferType, TransferDirection.GetFromDrive,
                filePath, device, CloseDialogOptions.ShowErrorsAndCompletion);

            // User cancellation counts as success, so only the other results return false.
            return (result.Result == TransferResult.Success ||
                    result.Result == TransferResult.TransferCanceledByUser);
        }

        #endregion
    }
}
