/*
 * Adapts a shell Command so it can be used wherever an IToolCommand is expected. The wrapped
 * command serves as the ICommand, and its text becomes the header. Availability is checked by
 * wrapping the caller's parameter in a CommandContext whose sender is this adapter.
 */
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Setup.Commands;
using System;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Commands
{
    public class ConnectCommandToToolCommand : IToolCommand
    {
        private readonly Command _command;

        public string InternalName => _command.Name;

        public ICommand Command { get; }
        public object Header { get; }

        public int SortIndex => _command?.SortIndex ?? 0;

        public Uri ImageUri => _command.ImageUri;

        public bool IsAvailable(object parameter)
        {
            // With a null command this returns false instead of throwing.
            return _command?.IsAvailable(new CommandContext(this, parameter)) ?? false;
        }


        public ConnectCommandToToolCommand(Command connectCommand)
        {
            _command = connectCommand;
            Command = connectCommand;
            // A null connectCommand throws here, so once construction succeeds _command is never
            // null.
            Header = connectCommand.Text;
        }
    }
}
