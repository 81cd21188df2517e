/*
 * Shared base for the safety option dialogs. It holds the subtitle, progress text, warning and
 * success state that the views bind to, plus the rules for whether a dialog may go on. When the
 * parent drive is online at construction, its configuration-state events keep HasCommsFailure
 * current, and Dispose detaches that handler. Derived dialogs gate their commands on CanProceed,
 * call CoerceIsLoggedIn before protected steps, and call CloseDialog, which raises DialogClosed.
 */
using System;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using System.Windows;
using System.Windows.Threading;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public abstract class DialogViewModel : ViewModelBase
    {
        private readonly IDrive _parentDrive;
        private bool _hasCompletedSuccessfully;
        private string _warningMessage;
        private string _operationText;
        private bool _hasCommsFailure;
        private string _subtitle;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised by CloseDialog, whether it is reached through Cancel or called by a derived
        /// dialog.
        /// </summary>
        internal event EventHandler DialogClosed;

        internal DialogViewModel(SafetyManager safetyManager)
        {
            Requires.NotNull(safetyManager, "safetyManager");

            CancelCommand = new DelegateCommand(Cancel);

            SafetyManager = safetyManager;
            _parentDrive = safetyManager.ParentDrive;

            // The handler is attached only when the drive is online at this point; for an offline
            // drive HasCommsFailure stays false. Dispose removes the handler either way, and
            // removing a handler that was never added has no effect.
            if (_parentDrive.IsOnline)
            {
                _parentDrive.ConfigurationStateChanged += OnParentDrive_ConfigurationStateChanged;
                UpdateCommsState(_parentDrive.ConfigurationState);
            }
        }

        public string Subtitle
        {
            get { return _subtitle; }

            set
            {
                if (_subtitle != value)
                {
                    _subtitle = value;
                    RaisePropertyChanged(() => Subtitle);
                }
            }
        }

        public DelegateCommand CancelCommand { get; private set; }
        public bool HasCompletedSuccessfully
        {
            get { return _hasCompletedSuccessfully; }

            protected set
            {
                if (_hasCompletedSuccessfully != value)
                {
                    _hasCompletedSuccessfully = value;
                    RaisePropertyChanged(() => HasCompletedSuccessfully);
                }
            }
        }

        public string OperationText
        {
            get { return _operationText; }

            protected set
            {
                if (_operationText != value)
                {
                    _operationText = value;
                    // After the notification, the empty Invoke at Render priority on the current
                    // thread's dispatcher processes queued work at that priority and above before
                    // returning. This lets the new text appear even when the caller keeps the
                    // thread busy with a long synchronous step.
                    RaisePropertyChanged(() => OperationText);
                    
                    // Force a render so that the new text is shown
                    Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Render, () => { });
                }
            }
        }

        public string WarningMessage
        {
            get { return _warningMessage; }

            protected set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;

                    // Only non-empty messages are logged. An empty string still counts as a
                    // warning, because HasWarningMessage tests only for null.
                    if (!string.IsNullOrEmpty(value))
                    {
                        Logger.Debug("Warning message: '{0}'", WarningMessage);
                    }

                    RaisePropertyChanged(() => WarningMessage);
                    // HasWarningMessage is computed from WarningMessage, so it needs its own
                    // change notice whenever the message changes.
                    RaisePropertyChanged(() => HasWarningMessage);
                }
            }
        }

        public bool HasWarningMessage => WarningMessage != null;

        internal bool HasCommsFailure
        {
            get { return _hasCommsFailure; }

            private set
            {
                if (value != _hasCommsFailure)
                {
                    _hasCommsFailure = value;
                    RaisePropertyChanged(() => HasCommsFailure);

                    // Prompts commands tied to WPF's CommandManager to re-run their can-execute
                    // checks, since CanProceed reads this flag.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        internal bool DialogResult { get; set; }

        internal virtual bool HasContinueQuestion => false;
        internal SafetyManager SafetyManager { get; }

        internal virtual ResizeMode WindowResizeMode => ResizeMode.NoResize;

        protected bool CloseDialogExpected { get; set; }

        public override void Dispose()
        {
            base.Dispose();

            _parentDrive.ConfigurationStateChanged -= OnParentDrive_ConfigurationStateChanged;
        }

        internal virtual void Initialise()
        {
        }

        internal virtual bool DialogClosing() => true;

        /// <summary>
        /// Any one of a comms failure, completion or a pending warning blocks progress. For
        /// example, after a successful run HasCompletedSuccessfully is true, so a command gated
        /// here turns off instead of repeating the operation. A warning must be set back to null
        /// before the command can be enabled again.
        /// </summary>
        protected bool CanProceed()
        {
            if (HasCommsFailure || HasCompletedSuccessfully || HasWarningMessage)
            {
                return false;
            }

            return true;
        }

        protected void Cancel()
        {
            Logger.Info("Dialog cancelled.");
            CloseDialog();
        }

        protected virtual void CloseDialog()
        {
            // Set before DialogClosed is raised, so anything running in response to the event
            // already sees it as true.
            CloseDialogExpected = true;

            DialogClosed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Returns true at once, leaving WarningMessage untouched, when the project is already
        /// logged in. Otherwise it runs the login command and checks again: success clears the
        /// warning, while failure sets the login warning, which also makes CanProceed false.
        /// </summary>
        protected bool CoerceIsLoggedIn(bool projectOnlyLogin = false)
        {
            if (SafetyManager.IsProjectLoggedIn)
            {
                return true;
            }

            SafetyManager.ExecuteLoginCommand(projectOnlyLogin);

            if (SafetyManager.IsProjectLoggedIn)
            {
                WarningMessage = null;
            }
            else
            {
                WarningMessage = SR.LoginWarning_CannotContinueBecauseLoginInvalid;
            }

            return SafetyManager.IsProjectLoggedIn;
        }

        private void OnParentDrive_ConfigurationStateChanged(ConfigurationState state)
        {
            UpdateCommsState(state);
        }

        private void UpdateCommsState(ConfigurationState state)
        {
            // Only CommunicationsError counts as a failure; any other state clears the flag.
            HasCommsFailure = state == ConfigurationState.CommunicationsError;
        }
    }
}
