using FenveZa.ActivityShell.Commands;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using FenveZa.Devices;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// An abstract class which describes a command which transfers a datablock representation of device information. 
    /// </summary>
    public abstract class MediaCardFileCommand : ConnectedDeviceCommand
    {
        /// <summary>
        /// An <see cref="IConnectedDriveFinder"/> (or a derived) to find a drive connected to the <see cref="IDevice"/>.
        /// </summary>
        [Import(AllowDefault = true)]
        protected Lazy<IConnectedDriveFinder> ConnectedDriveFinder;

        /// <summary>
        /// An <see cref="ICommandManager"/> to control device commands.
        /// </summary>
        [Import]
        private ICommandManager _commandManager;

        /// <summary>
        /// A command context.
        /// </summary>
        private CommandContext _commandContext;

        /// <summary>
        /// A command to reset the device.
        /// </summary>
        private ActivityShell.Commands.Command _resetCommand;

        /// <summary>
        /// Initialises a new instance of the <see cref="MediaCardFileCommand"/> class.
        /// </summary>
        /// <param name="text">The command text.</param>
        /// <param name="name">The command name.</param>
        /// <param name="ownerType">The command owner.</param>
        /// <param name="tooltip">The command tooltip.</param>
        protected MediaCardFileCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
            // Runs in the base constructor path, before MEF can fill the [Import] fields, so
            // _commandManager is null here unless it was set some other way; in that case the reset
            // command is looked up on first use in ExecuteResetCommand.
            this.PopulateDeviceCommands();
        }

        /// <summary>
        /// Called by <see cref="Command.CanExecute"/> to determine if the command can execute.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if this command can execute.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext.Parameter is IDevice;
        }

        /// <summary>
        /// Called by <see cref="Command.CanExecute"/> to determine if the command can execute.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if this command can execute.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext.Parameter is IDevice;
        }

        /// <summary>
        /// Called by <see cref="Command.Execute"/> to execute the command.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            var device = commandContext.Parameter as IDevice;

            if (device != null)
            {
                this.TransferFile(device);
            }
        }

        /// <summary>
        /// Shows the no comms message.
        /// </summary>
        protected static void ShowNoCommsMessage()
        {
            System.Windows.MessageBox.Show(
                FenveZa.Services.Devices.Strings.SR.NoCommsFindDriveMessage,
                FenveZa.Services.Devices.Strings.SR.NoCommsTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Executes the reset command.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/>.</param>
        protected void ExecuteResetCommand(IDevice device)
        {
            // The context is reused while the same device is passed in and rebuilt for a different one.
            if (this._commandContext == null || this._commandContext.Parameter != device)
            {
                this._commandContext = new CommandContext(this, device);
            }

            if (this._resetCommand == null)
            {
                this.PopulateDeviceCommands();
            }

            // Does nothing if no command named "ResetDeviceCommand" was found or the command
            // refuses to execute.
            if (this._resetCommand != null && this._commandContext != null && this._resetCommand.CanExecute(this._commandContext))
            {                 
                this._resetCommand.Execute(this._commandContext);
            }
        }

        /// <summary>
        /// Transfers the file to or from the specified drive.
        /// </summary>
        protected abstract void TransferFile(IDevice drive);

        /// <summary>
        /// Populates the available device commands.
        /// </summary>
        private void PopulateDeviceCommands()
        {
            if (this._commandManager == null)
            {
                return;
            }

            var deviceCommands = this._commandManager.GetAvailableCommands(typeof(DeviceControlCommand));

            // If several commands share the name, the last one found wins.
            foreach (ActivityShell.Commands.Command command in deviceCommands)
            {
                var commandName = command.Name;

                switch (commandName)
                {
                    case "ResetDeviceCommand":
                        this._resetCommand = command;
                        break;  
                }
            }
        }
    }
}
