/*
 * Wraps an action delegate and a can-execute delegate as a WPF ICommand so a button can bind to
 * view-model methods. Execute and CanExecute ignore the command parameter and just invoke the
 * delegates, without null checks.
 */
using System;
using System.Windows.Input;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    public class ButtonCommand : ICommand
    {
        private Action _action;
        private Func<bool> _canExecute;

        public ButtonCommand(Action action, Func<bool> canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own requery cycles and the command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute();
        }

        public void Execute(object parameter)
        {
            _action();
        }
    }
}
