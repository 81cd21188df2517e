/*
 * Wraps a required execute delegate and an optional can-execute predicate, passing the command
 * parameter to each. CanExecuteChanged is relayed to WPF's CommandManager.RequerySuggested.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace FenveZa.GuidedSetup.Shared.Commands
{
    public sealed class SimpleCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public SimpleCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public SimpleCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            // A null execute delegate is rejected here, so Execute never needs a null check.
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            bool? result = _canExecute?.Invoke(parameters);

            // With no predicate, the null-conditional call yields null, which becomes true, so the
            // command stays enabled.
            return result ?? true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the CommandManager requery event, so WPF re-queries
            // CanExecute when it suggests a requery; this class has no method to raise the event
            // itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameters)
        {
            _execute(parameters);
        }
    }
}
