using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Command = FenveZa.ActivityShell.Commands.Command;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// The command of a ribbon control: a shell Command runs through a CommandContext with the control
    /// as sender and CommandParameter as parameter, as the command manager's bindings do; any other
    /// ICommand gets the parameter itself. The control is enabled while the command can execute.
    /// </summary>
    internal sealed class RibbonControlCommand
    {
        private readonly Control _control;
        // Kept in a field: routed commands hold CanExecuteChanged handlers weakly.
        private readonly EventHandler _canExecuteChanged;
        private ICommand _command;
        private object _parameter;

        public RibbonControlCommand(Control control)
        {
            _control = control;
            _canExecuteChanged = (s, e) => UpdateIsEnabled();
        }

        public ICommand Command
        {
            get { return _command; }
            set
            {
                if (_command != null)
                {
                    _command.CanExecuteChanged -= _canExecuteChanged;
                }
                _command = value;
                if (_command != null)
                {
                    _command.CanExecuteChanged += _canExecuteChanged;
                }
                UpdateIsEnabled();
            }
        }

        public object Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                UpdateIsEnabled();
            }
        }

        /// <summary>
        /// A control with no command stays enabled. A checkable parameter is given the control's
        /// checked state first; a command that marks it handled sets the control's checked state.
        /// </summary>
        public void UpdateIsEnabled()
        {
            var checkable = PrepareCheckable(IsChecked);
            _control.IsEnabled = _command == null || CanExecute();
            ApplyCheckable(checkable);
        }

        /// <summary>
        /// Runs the command; a checkable parameter carries the checked state the control had before
        /// it was used (its current state when none is given).
        /// </summary>
        public void Execute(bool? checkedBefore = null)
        {
            if (_command == null)
            {
                return;
            }
            var checkable = PrepareCheckable(checkedBefore ?? IsChecked);
            if (_command is Command command)
            {
                using (var context = command.CreateExecutionContext(_control, _parameter))
                {
                    command.Execute(context);
                }
            }
            else
            {
                _command.Execute(_parameter);
            }
            ApplyCheckable(checkable);
            UpdateIsEnabled();
        }

        private bool CanExecute()
        {
            if (_command is Command command)
            {
                using (var context = command.CreateExecutionContext(_control, _parameter))
                {
                    return context != null && command.CanExecute(context);
                }
            }
            return _command.CanExecute(_parameter);
        }

        private bool IsChecked => _control is ButtonBase && (bool)_control.GetValue(ButtonBase.IsCheckedProperty);

        private ICheckableCommandParameter PrepareCheckable(bool isChecked)
        {
            var checkable = _parameter as ICheckableCommandParameter;
            if (checkable != null)
            {
                checkable.IsChecked = isChecked;
                checkable.Handled = false;
            }
            return checkable;
        }

        private void ApplyCheckable(ICheckableCommandParameter checkable)
        {
            if (checkable != null && checkable.Handled && _control is ButtonBase)
            {
                _control.SetCurrentValue(ButtonBase.IsCheckedProperty, checkable.IsChecked == true);
            }
        }
    }
}
