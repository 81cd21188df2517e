using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Common.Utils;
using FenveZa.Transfers;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    /// <summary>
    /// Sends a web pages image, picked by the user, to an option module through the transfer dialog, whose web pages job
    /// writes it where the device keeps its web pages. The option dashboards and homepages ask for it by name (chosen:
    /// available for option modules, which devices serve web pages is given nowhere).
    /// </summary>
    [ExportCommand]
    internal sealed class DeployWebpagesCommand : DeviceControlCommand
    {
        [Import]
        private ITransferFileOpener _transferFileOpener;

        public DeployWebpagesCommand()
            : base(SR.DeployWebpagesCommandText, "DeployWebpagesCommand", typeof(DeviceControlCommand), SR.DeployWebpagesCommandTooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DeployUserProgramCommand.png");
        }

        public override int SortIndex => 1102;

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return GetDriveOrOption(commandContext.Parameter) is IOption;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return GetDriveOrOption(commandContext.Parameter)?.OnlineState == Common.Devices.OnlineState.Online;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            IDevice option = GetDriveOrOption(commandContext.Parameter);
            string file = option == null ? null : _transferFileOpener.GetUserSelectedFile(TransferType.WebpagesImage);
            if (!string.IsNullOrEmpty(file))
            {
                Core.IoC.GetInstance<ISimpleTransferDialog>().TransferFile(TransferType.GarsmBin, TransferDirection.ToDevice, file, option, CloseDialogOptions.ShowErrorsAndCompletion);
            }
        }
    }
}
