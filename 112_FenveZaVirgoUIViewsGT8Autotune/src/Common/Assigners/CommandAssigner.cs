namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Assigners
{
    using System.ComponentModel.Composition;
    using ActivityShell.Commands;
    using Core;
    using NLog;
    using Services.Devices;

    /// <summary>
    /// Command Assigner class.  Assigns commands based on availability.
    /// </summary>
    /// <remarks>
    /// If commands are not available, properties remain unassigned.
    /// </remarks>
    internal class CommandAssigner
    {
        /// <summary>
        /// The command manager.
        /// </summary>
        [Import]
        private ICommandManager _commandManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandAssigner"/> class.
        /// </summary>
        /// <remarks>All Commands are initially null to indicate non-availability.</remarks>
        public CommandAssigner()
        {
            // Imports must be satisfied before populating. Otherwise _commandManager is still null
            // and every command stays unassigned.
            IoC.SatisfyImports(this);

            PopulateDeviceControlCommands();
        }

        /// <summary>
        /// Gets the reset command.
        /// </summary>
        /// <value>The reset command (resets the drive).</value>
        public Command ResetCommand { get; private set; }

        /// <summary>
        /// Gets the save to NV ram command.
        /// </summary>
        /// <value>The save NV Ram command.</value>
        public Command NvSaveCommand { get; private set; }

        /// <summary>
        /// Populate all available commands of type DeviceControlCommand into their associated properties.
        /// </summary>
        private void PopulateDeviceControlCommands()
        {
            // Without a command manager, both commands stay null instead of throwing.
            if (this._commandManager == null)
            {
                return;
            }

            var eligibleCommands = this._commandManager.GetAvailableCommands(typeof(DeviceControlCommand));

            foreach (var command in eligibleCommands)
            {
                // Matched by exact, case-sensitive name. Commands with other names are ignored,
                // and if two commands share a name the last one wins.
                switch (command.Name)
                {
                    case "ResetDeviceCommand":
                        this.ResetCommand = command;
                        break;
                    case "NVRamSaveCommand":
                        this.NvSaveCommand = command;
                        break;
                }
            }
        }
    }
}
