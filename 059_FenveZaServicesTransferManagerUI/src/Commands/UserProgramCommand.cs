using System;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Files;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Services.Devices;
using FenveZa.Services.TransferManager.UI.Functions;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    /// <summary>
    /// Base of the commands that act on the user program in a drive or an option module: which devices have one, where it
    /// lies on the device, the file extension it is saved with, and the message shown when there is none.
    /// </summary>
    internal abstract class UserProgramCommand : DeviceControlCommand
    {
        /// <summary>
        /// The user program of an MCi option module, in its user file system.
        /// </summary>
        protected const string MCiUserProgram = "/fs/uf/Application.app";

        protected UserProgramCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }

        /// <summary>
        /// Drives and MCi option modules hold a user program (chosen: which devices do is given nowhere else).
        /// </summary>
        protected static bool IsUserProgramCommandAvailable(IDevice deviceOrOption)
        {
            return deviceOrOption is IDrive || IsMciOptionModule(deviceOrOption);
        }

        /// <summary>
        /// True when the device's program file is on the device, asked over its connection; false offline.
        /// </summary>
        protected static bool DoesApplicationExist(IDevice device)
        {
            var connection = device?.ValueProvider as IConnection;
            if (connection?.FileOperations == null)
            {
                return false;
            }

            return connection.FileOperations.FileExists(IsMciOptionModule(device) ? MCiUserProgram : DeviceFunctions.GetDriveUserProgramFilePath(device));
        }

        /// <summary>
        /// The extension of a drive's program file: the V2 format for a drive with the ARM control board.
        /// </summary>
        protected static string GetDriveFileExtension(IDevice drive)
        {
            return drive.IsARMProcessor() ? ApplicationFileExtensions.UserProgramV2 : ApplicationFileExtensions.UserProgram;
        }

        /// <summary>
        /// The extension of an option module's user boot application: the V2 format when its drive has the ARM control
        /// board.
        /// </summary>
        protected static string GetUbaFileExtension(IDevice option)
        {
            IDevice drive = (option as IOption)?.ParentDrive ?? option;
            return drive.IsARMProcessor() ? ApplicationFileExtensions.UserBootApplicationV2 : ApplicationFileExtensions.UserBootApplication;
        }

        protected static void DisplayNoProgramMessage()
        {
            MessageDialog.Info(Strings.SR.NoUserProgram, Strings.SR.UserProgramTitle);
        }
    }
}
