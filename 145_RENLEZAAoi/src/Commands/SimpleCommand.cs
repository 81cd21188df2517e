/*
 * General-purpose ICommand that forwards Execute to a supplied delegate and CanExecute to an
 * optional predicate.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace RENLEZA.Aoi.Commands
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
            // A missing execute delegate is rejected at construction, so Execute never has to
            // check for null.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            // With no predicate the command is always enabled; otherwise the predicate decides for
            // each parameter.
            return _canExecute == null || _canExecute(parameters);
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to WPF's CommandManager.RequerySuggested, so CanExecute is
            // re-queried whenever WPF suggests a requery, not on an explicit raise.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameters)
        {
            _execute(parameters);
        }
    }
}
