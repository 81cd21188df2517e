/*
 * Finds the device-control command named ResetDeviceCommand through the imported command manager
 * and runs it against one drive. Initialise must be called before Execute: it looks up the command
 * and builds the context that pairs this resetter with the drive. Execute does nothing unless both
 * are set and the command reports that it can run.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using FenveZa.ActivityShell.Commands;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;

    /// <summary>
    ///     The device resetter.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceResetter
    {
        /// <summary>
        /// Created only in Initialise; while it is null, Execute does nothing.
        /// </summary>
        private CommandContext _commandContext;

        [Import]
        private ICommandManager _commandManager;

        /// <summary>
        ///     Gets the reset command.
        /// </summary>
        public Command ResetCommand { get; private set; }

        /// <summary>
        /// The initialise.
        /// </summary>
        /// <param name="drive">The drive to reset.</param>
        public void Initialise(IDevice drive)
        {
            this.PopulateDeviceCommands();
            this._commandContext = new CommandContext(this, drive);
        }

        /// <summary>
        /// Resets the drive.
        /// </summary>
        public void Execute()
        {
            if ((this.ResetCommand != null) && (this._commandContext != null))
            {
                if (this.ResetCommand.CanExecute(this._commandContext))
                {
                    this.ResetCommand.Execute(this._commandContext);
                }
            }
        }

        private void PopulateDeviceCommands()
        {
            // Without MEF composition the manager stays null, so ResetCommand is never set and
            // Execute does nothing.
            if (this._commandManager == null)
            {
                return;
            }

            IEnumerable<Command> availableCommands = this._commandManager.GetAvailableCommands(typeof(DeviceControlCommand));
            foreach (Command command in availableCommands)
            {
                // The loop does not break, so if several commands share this name, the last one
                // listed wins.
                if (command.Name == "ResetDeviceCommand")
                {
                    this.ResetCommand = command;
                }
            }
        }
    }
}
