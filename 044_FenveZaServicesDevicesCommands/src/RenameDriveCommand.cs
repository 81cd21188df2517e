/*
 * Provides a rename command that is offered only when the context parameter is a device of type
 * Drive, and can always execute once offered. On execution it asks the imported handler service
 * for a handler matching the device and this command's name, then runs that handler. If no handler
 * is found, it shows a stop-style message box naming the command.
 */
using System;
using System.Windows;

using FenveZa.ActivityShell.Commands;



using System.ComponentModel.Composition;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Common.Utils;
using FenveZa.Devices;


namespace FenveZa.Services.Devices.Commands
{
    [ExportCommand]
    public class RenameDriveCommand : DeviceControlCommand
    {
        /// <summary>
        /// MEF composition fills this field, and that must happen before OnExecute runs, which uses
        /// it directly.
        /// </summary>
        [Import]
        private IDeviceCommandHandlerService _commandHandlerService;

        public RenameDriveCommand()
            : base(SR.RenameDriveCommand_Title, "RenameDriveCommand", typeof (DeviceControlCommand), SR.RenameDriveCommand_ToolTip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/RenameDriveCommand.png");
        }
        /// <summary>
        /// Determines whether this command is available
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>Returns true if the command is available, otherwise false.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {

            // The type check comes before the cast, so a null or non-device parameter returns
            // false instead of throwing.
            if (commandContext.Parameter is IDevice && (commandContext.Parameter as IDevice).Type == DeviceType.Drive)
            {
                return true;
            }
            else
            {
                return false;
            }


        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            IDevice device = (commandContext.Parameter as IDevice);
            // The lookup is keyed by this command's Name, so a handler registered under any other
            // name returns null here.
            IDeviceCommandHandler handler = _commandHandlerService.GetHandler(device, this.Name);

            if (handler != null)
            {
                handler.Execute(device);
            }
            else
            {
                MessageBox.Show(string.Format(SR.NoCommandHandlerException, this.Name), SR.NoCommandHandlerExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Stop);

            }
        }

        public override int SortIndex
        {
            get
            {
                // A constant ordering value for this command.
                return 400;
            }
        }

    }
}
