using System.Security.Permissions;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Virgo.Drive.UniM.Strings;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Drive.UniM.Commands
{
    [ExportCommand]
    public class SetClockCommand : DeviceControlCommand
    {
        [Import]
        private IDeviceCommandHandlerService _commandHandlerService;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetClockCommand"/> class.
        /// </summary>
        public SetClockCommand()
            : base(SR.SetClockCommandTitle, "SetClockCommand", typeof(Services.Devices.DeviceControlCommand), SR.SetClockCommandTooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/SetClockCommand.png");
        }

        #endregion

        #region Implementation of DeviceControlCommand

        /// <summary>
        /// Determines whether the command should be available for the command context.
        /// </summary>
        /// <param name="commandContext"> The command context. </param>
        /// <returns>
        /// <c>true</c> if the command should be available; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // Do not show command in Project Tree
            if (commandContext.Context == "Project.Tree")
            {
                return false;
            }

            var device = commandContext.Parameter as IDevice;

            // Shown only for drives that have a registered SetClockCommand handler, and never in
            // the project tree.
            if (device == null || device.Type != DeviceType.Drive)
            {
                return false;
            }

            // Get command handler for selected device
            var deviceHandler = commandContext.Parameter as IDevice;
            // The handler is looked up by the command name, which must match the name in the
            // handler's export attribute.
            return _commandHandlerService.GetHandler(deviceHandler, this.Name) != null;
        }

        /// <summary>
        /// Determines whether the command can be executed in the specified command context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        /// <c>true</c> if this instance can be executed in the specified command context; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var device = commandContext.Parameter as IDevice;
            if (device != null && device.Type == DeviceType.Drive)
            {
                var commandHandler = _commandHandlerService.GetHandler(device, this.Name);
                if (commandHandler != null)
                {
                    return commandHandler.CanExecute(device);
                }
            }
            return false;
        }

        /// <summary>
        /// Executes the command in the specified command context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            var device = commandContext.Parameter as IDevice;
            if (device != null && device.Type == DeviceType.Drive)
            {
                var commandHandler = _commandHandlerService.GetHandler(device, this.Name);
                if (commandHandler != null)
                {
                    // A false return from Execute, meaning a required parameter was missing, is
                    // reported with the failure message.
                    if (commandHandler.Execute(device))
                    {
                        MessageDialog.Info(SR.SetClockDoneMsg, SR.SetClockCommandTitle);
                    }
                    else
                    {
                        MessageDialog.Error(SR.SetClockFailMsg, SR.SetClockCommandTitle);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public override int SortIndex
        {
            get
            {
                // Sets the command's position in the order of menu commands.
                return 510;
            }
        }

        #endregion
    }
}
