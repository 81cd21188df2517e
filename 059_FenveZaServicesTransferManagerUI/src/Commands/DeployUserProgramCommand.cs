using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.TransferManager.UI.Functions;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Transfers;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    /// <summary>
    /// Sends a user program file to where the device keeps its program (the path the upload and delete commands read),
    /// over the device's connection. The parameter is the device, whose file the user picks, or a pair of the device and
    /// the file (the solar pump setup's last step). The command is executing until the device reports the transfer done.
    /// </summary>
    [ExportCommand]
    internal sealed class DeployUserProgramCommand : UserProgramCommand
    {
        [Import]
        private ITransferFileOpener _transferFileOpener;

        public DeployUserProgramCommand()
            : base(SR.DeployUserProgramCommandText, "DeployUserProgramCommand", typeof(DeviceControlCommand), SR.DeployUserProgramCommandTooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DeployUserProgramCommand.png");
        }

        public override int SortIndex => 1100;

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return IsUserProgramCommandAvailable(Device(commandContext.Parameter));
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return Device(commandContext.Parameter)?.OnlineState == Common.Devices.OnlineState.Online;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            IDevice device = Device(commandContext.Parameter);
            var files = (device?.ValueProvider as IConnection)?.FileOperations;
            string file = commandContext.Parameter is KeyValuePair<IDevice, string> pair ? pair.Value
                : files != null ? _transferFileOpener.GetUserSelectedFile(TransferType.UserProgram) : null;
            if (files == null || string.IsNullOrEmpty(file))
            {
                return;
            }

            void Done(bool ok)
            {
                if (!ok)
                {
                    MessageDialog.Error(SR.DeployUserProgramFailed, SR.DeployUserProgramCommandText);
                }

                IsPerformingAsyncAction = false;
                IsExecuting = false;
            }

            void OnComplete(object sender, TransferCompleteEventArgs e)
            {
                files.FileTransferComplete -= OnComplete;
                Done(e.Ok);
            }

            IsPerformingAsyncAction = true;
            files.FileTransferComplete += OnComplete;
            if (!files.WriteFile(file, IsMciOptionModule(device) ? MCiUserProgram : DeviceFunctions.GetDriveUserProgramFilePath(device), FileReadWriteOptions.Default))
            {
                files.FileTransferComplete -= OnComplete;
                Done(false);
            }
        }

        private static IDevice Device(object parameter)
        {
            return parameter is KeyValuePair<IDevice, string> pair ? pair.Key : GetDriveOrOption(parameter);
        }
    }
}
