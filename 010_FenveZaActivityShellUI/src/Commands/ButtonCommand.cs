using System;
using System.Windows.Input;

namespace FenveZa.ActivityShell.UI.Commands
{
    /// <summary>
    /// The command behind a button of the new-project drive list: an action and its can-execute test.
    /// </summary>
    public class ButtonCommand : ICommand
    {
        private readonly Action _action;
        private readonly Func<bool> _canExecute;

        public ButtonCommand(Action action, Func<bool> canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        /// <summary>
        /// WPF re-queries CanExecute on its own input events.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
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
