using System;
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.TransferManager.UI.Strings;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    /// <summary>
    /// A command which transfers parameters between a parameter file and a physical drive, in the way of
    /// <see cref="MediaCardFileCommand"/>: it is offered for a device and executes a transfer on it.
    /// </summary>
    public abstract class FileAndPhysicalDriveTransferCommand : ConnectedDeviceCommand
    {
        /// <summary>
        /// An <see cref="IConnectedDriveFinder"/> to find a drive connected to the <see cref="IDevice"/>.
        /// </summary>
        [Import(AllowDefault = true)]
        protected Lazy<IConnectedDriveFinder> ConnectedDriveFinder;

        [Import(AllowDefault = true)]
        private IParameterFileService _parameterFileService;

        protected FileAndPhysicalDriveTransferCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext.Parameter is IDevice;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            if (commandContext.Parameter is IDevice device)
            {
                this.DoTransfer(device);
            }
        }

        /// <summary>
        /// Transfers for the device, taking it as its own project item.
        /// </summary>
        protected virtual void DoTransfer(IDevice drive)
        {
            this.DoTransfer(drive, drive as CTItem);
        }

        /// <summary>
        /// Transfers for the device; the project item gives the last path and custom places. Nothing to do here.
        /// </summary>
        protected virtual void DoTransfer(IDevice drive, CTItem projectDrive)
        {
        }

        /// <summary>
        /// Loads the parameter file at the path for the drive, converted when it needs to be (legacy files too);
        /// null when it cannot be loaded.
        /// </summary>
        protected IParameterFile CreateSourceParameterFile(string path, IDrive drive)
        {
            return this._parameterFileService?.LoadParameterFile(path, true, drive);
        }

        /// <summary>
        /// Shows the no comms message.
        /// </summary>
        protected static void ShowNoCommsMessage()
        {
            MessageBox.Show(SR.NoCommsFindDriveMessage, SR.NoCommsTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
