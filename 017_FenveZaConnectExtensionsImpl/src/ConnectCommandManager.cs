/*
 * Wraps the shell command manager obtained from IoC, running commands by name and reporting their
 * execution state. Each command it looks up gets this class's PropertyChanged handler attached.
 * Changes to IsExecuting then raise CommandExecuting, and when a command stops, a one-shot
 * continuation callback stored by ExecuteCommandByName runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
namespace FenveZa.Connect.Extensions.Impl
{
    internal class ConnectCommandManager : IConnectCommandManager
    {
        /// <summary>
        /// Resolved from IoC on every access rather than cached.
        /// </summary>
        private static ICommandManager CommandManager { get { return IoC.GetInstance<ICommandManager>(); } }

        public ICommand GetCommandByName(string commandName)
        {
            Command cmd = CommandManager.GetCommandByName(commandName);
            if (cmd != null)
            {
                // Removing before adding keeps a single subscription however often the same
                // command is looked up.
                cmd.PropertyChanged -= OnCommandPropertyChanged;
                cmd.PropertyChanged += OnCommandPropertyChanged;
            }
            return cmd;
        }

        /// <summary>
        /// Maps a running command to the callback to run when it finishes; every read and write
        /// locks the dictionary itself.
        /// </summary>
        private readonly Dictionary<ICommand, Action> _executingCommands = new Dictionary<ICommand, Action>();

        public void ExecuteCommandByName(string commandName, object commandParameter, Action continueCallback = null)
        {
            var command = GetCommandByName(commandName);
            if (command is Command internalCommand)
            {
                if (continueCallback != null)
                {
                    lock (_executingCommands)
                    {
                        // Add throws if this command already has a pending callback, so only one
                        // caller at a time may wait on a given command.
                        _executingCommands.Add(internalCommand, continueCallback);
                    }
                }
                // The callback is registered before Execute, so a command that finishes
                // synchronously still finds it.
                command.Execute(commandParameter);
            }
            else throw new ArgumentException("Command not found", commandName);
        }

        public event EventHandler<CommandExecutingArgs> CommandExecuting;

        private void OnCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Command command = sender as Command;

            void TryRunCallback()
            {
                Action callback = null;
                lock (_executingCommands)
                {
                    // The entry is removed under the lock and invoked after it is released, so
                    // each callback runs at most once.
                    if (_executingCommands.TryGetValue(command, out callback))
                    {
                        _executingCommands.Remove(command);
                    }
                }
                callback?.Invoke();
            }

            if (command != null && e.PropertyName == nameof(Command.IsExecuting))
            {
                CommandExecuting?.Invoke(this, new CommandExecutingArgs(command.Name, command.IsExecuting));
                // Both the start and end transitions are reported, but the callback runs only on
                // the end.
                if (!command.IsExecuting)
                {
                    TryRunCallback();
                }
            }
        }
    }
}
