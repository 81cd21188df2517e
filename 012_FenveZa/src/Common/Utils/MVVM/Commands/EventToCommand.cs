/*
 * Lets a trigger on a FrameworkElement run a bound ICommand and, if asked, keep the element's
 * IsEnabled in step with that command. When the trigger fires, Invoke chooses a parameter and runs
 * the command only if CanExecute agrees. Setting Command moves the CanExecuteChanged subscription
 * from the old command to the new one. The enabled state is refreshed when Command or
 * CommandParameter changes, when CanExecuteChanged is raised, and on attach.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace FenveZa.Common.Utils.MVVM.Commands
{
    public class EventToCommand : TriggerAction<FrameworkElement>
    {
        /// <summary>
        /// The change callback routes through OnCommandPropertyChanged so the CanExecuteChanged
        /// subscription follows whichever command is currently set.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null, (dp, e) => 
        { 
            OnCommandPropertyChanged(dp as EventToCommand, e); 
        }));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(EventToCommand), new PropertyMetadata(null, (dp, e) =>
        {
            EventToCommand ob = dp as EventToCommand;
            if (ob != null)
            {
                ob.UpdateEnabledState();
            }
        }));
        public static readonly DependencyProperty PassEventArgsToCommandProperty = DependencyProperty.Register("PassEventArgsToCommand", typeof(bool), typeof(EventToCommand), new UIPropertyMetadata(false));
        /// <summary>
        /// When false, UpdateEnabledState leaves the element's IsEnabled untouched.
        /// </summary>
        public static readonly DependencyProperty ManageEnabledStateProperty = DependencyProperty.Register("ManageEnabledState", typeof(bool), typeof(EventToCommand), new UIPropertyMetadata(false));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public bool PassEventArgsToCommand
        {
            get { return (bool)GetValue(PassEventArgsToCommandProperty); }
            set { SetValue(PassEventArgsToCommandProperty, value); }
        }

        public bool ManageEnabledState
        {
            get { return (bool)GetValue(ManageEnabledStateProperty); }
            set { SetValue(ManageEnabledStateProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            ICommand command = Command;
            if (command == null) { return; }

            object commandParameter = CommandParameter;
            // A set CommandParameter always wins; the trigger's argument is used only when
            // CommandParameter is null and PassEventArgsToCommand is true. For example, with
            // CommandParameter unset, the flag on, and a Click trigger, the command receives the
            // click's event args.
            if (commandParameter == null && PassEventArgsToCommand)
            {
                commandParameter = parameter;
            }

            if (command.CanExecute(commandParameter))
            {
                Command.Execute(commandParameter);
            }
        }

        private static void OnCommandPropertyChanged(EventToCommand obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj == null) { return; }

            // Unhooks the old command, so a replaced command can no longer toggle this element's
            // enabled state.
            if (e.OldValue != null)
            {
                ((ICommand)e.OldValue).CanExecuteChanged -= obj.OnCanExecuteChanged;
            }
            if (e.NewValue != null)
            {
                ((ICommand)e.NewValue).CanExecuteChanged += obj.OnCanExecuteChanged;
            }

            obj.UpdateEnabledState();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Command may be set before attachment, while AssociatedObject is still null, so the
            // enabled state is applied again here once the element is known.
            UpdateEnabledState();
        }

        private void OnCanExecuteChanged(object sender, System.EventArgs e)
        {
            UpdateEnabledState();
        }

        private void UpdateEnabledState()
        {
            if (AssociatedObject != null && Command != null && ManageEnabledState)
            {
                // Only CommandParameter is checked here, never the event args, since no trigger
                // argument exists outside Invoke.
                AssociatedObject.IsEnabled = Command.CanExecute(CommandParameter);
            }
        }
    }
}
