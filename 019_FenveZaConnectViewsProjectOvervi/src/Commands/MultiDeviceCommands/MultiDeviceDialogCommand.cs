using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.MultiDeviceCommands
{
    /// <summary>
    /// A button of the multi-device dialog: runs the view model's asynchronous handler. The dialog
    /// enables its buttons through its own properties, so the command itself is always enabled.
    /// </summary>
    internal class MultiDeviceDialogCommand : ICommand
    {
        private readonly Func<Task> _execute;

        public MultiDeviceDialogCommand(Func<Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter)
        {
            await _execute();
        }
    }
}
