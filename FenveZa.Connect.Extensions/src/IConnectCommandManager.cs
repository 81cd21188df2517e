using System;
using System.Windows.Input;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// The host's named commands.
    /// </summary>
    public interface IConnectCommandManager
    {
        /// <summary>
        /// Null when there is no command of that name.
        /// </summary>
        ICommand GetCommandByName(string commandName);

        /// <summary>
        /// Runs the command; continueCallback runs once when it has finished executing.
        /// </summary>
        void ExecuteCommandByName(string commandName, object commandParameter, Action continueCallback = null);

        event EventHandler<CommandExecutingArgs> CommandExecuting;
    }

    public class CommandExecutingArgs : EventArgs
    {
        public CommandExecutingArgs(string commandName, bool isExecuting)
        {
            CommandName = commandName;
            IsExecuting = isExecuting;
        }

        public string CommandName { get; }

        public bool IsExecuting { get; }
    }
}
