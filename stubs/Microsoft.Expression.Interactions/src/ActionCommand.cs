// Stand-in for Microsoft.Expression.Interactions (Blend SDK), written for this project: a command that
// always can execute and runs the action it was given.
using System;
using System.Windows.Input;

namespace Microsoft.Expression.Interactivity.Core
{
    public sealed class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        // Never raised: the command is always executable.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action?.Invoke();
        }
    }
}
