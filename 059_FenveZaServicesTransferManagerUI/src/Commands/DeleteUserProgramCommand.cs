/*
 * Deletes the user program from a selected drive or option module. The command is offered when the
 * base availability check passes and is enabled only while the device is online. On execute it
 * picks the program file path, confirms that a program exists, and hands the connection and path
 * to a delete prompt dialog.
 */
using System.Windows;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.TransferManager.UI.Dialogs;
using FenveZa.Services.TransferManager.UI.Functions;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Common.Utils;
using FenveZa.Connection;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    [ExportCommand]
    internal sealed class DeleteUserProgramCommand : UserProgramCommand
    {
        #region Constructor

        public DeleteUserProgramCommand() : base(SR.DeleteUserProgramCommandText, "DeleteUserProgramCommand", typeof(DeviceControlCommand), SR.DeleteUserProgramCommandTooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DeleteUserProgramCommand.png");
        }

        #endregion
        
        #region Properties

        public override int SortIndex { get { return 1200; } }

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
            IDevice device = DeviceControlCommand.GetDriveOrOption(commandContext.Parameter);
            // Deleting needs the device's value provider to be a connection; with no device or no
            // connection the command does nothing and shows no message.
            IConnection conn = device?.ValueProvider as IConnection;

            if (conn != null)
            {
                bool isMci = DeviceControlCommand.IsMciOptionModule(device);
                // MCi option modules use the fixed MCiUserProgram path from the base class, while
                // other devices ask DeviceFunctions for the drive's user program path.
                var filename = (isMci) ? MCiUserProgram : DeviceFunctions.GetDriveUserProgramFilePath(device);

                // Ensure the device has an application to delete
                if (DoesApplicationExist(device))
                {
                    // The device itself is passed only for MCi modules; for drives the prompt gets
                    // null.
                    DeleteUserProgPrompt dialog = new DeleteUserProgPrompt(conn, filename, isMci, isMci ? device : null);
                    dialog.ShowDialog();
                }
                else
                {
                    DisplayNoProgramMessage();
                }
            }
        }
        #endregion
    }
}
