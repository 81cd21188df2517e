using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Weak;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;

namespace FenveZa.Services.Devices.Commands.UI
{
    public partial class CommandInProgressDialog : INotifyPropertyChanged
    {
        private const int DefaultDialogOpenPeriod = 5;
        private readonly int _dialogOpenPeriod;
        private IDevice _drive;
        private readonly CommandExecutor _cmd;
        private DispatcherTimer _timer;
        /// <summary>
        /// Timer ticks counted since the content was first rendered, one per second.
        /// </summary>
        private int _count;
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();

        public string CommandString { get { return _cmd.Title; } }
        public string CommandActionString { get { return _cmd.DisplayText + (IsCommandExecuting ? SR.CommandInProgressDialog_InProgress : SR.CommandInProgressDialog_Failed); } }

        public bool HasCommandFailed { get { return _cmd.HasExecutionFailed; } }

        /// <summary>
        /// This is true also after success, so the power warning shows until the dialog closes.
        /// </summary>
        public bool IsCommandExecuting { get { return !HasCommandFailed; } }

        public string CommandFailureText { get; private set; }

        public ICommand CloseDialogCommand { get; private set; }

        public string WarningText { get { return _cmd.WarningText; } }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); }
            remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); }
        }

        /// <summary>
        /// Displays a modal window with command operation text
        /// Auto cancel based on an optional given time period.
        /// </summary>
        /// <param name="drv">Device to operate on</param>
        /// <param name="cmd">Command to execute</param>
        /// <param name="noOfSecondsOpen">No of seconds the dialog should stay open</param>
        internal CommandInProgressDialog(IDevice drv, CommandExecutor cmd, int noOfSecondsOpen)
        {
            _drive = drv;
            _cmd = cmd;
            _dialogOpenPeriod = noOfSecondsOpen;

            // Subscribed before Execute runs so failures raised during it reach the dialog.
            _cmd.ExecutionFailed += OnCommandExecutionFailed;

            InitializeComponent();
            DataContext = this;
            CloseDialogCommand = new DelegateCommand(Close);

            // Owner is needed for the XAML's CenterOwner placement.
            Owner = System.Windows.Application.Current.MainWindow;

            _timer = new DispatcherTimer();
            // One-second ticks make the open period a count of seconds.
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += OnTimerTick;
            _count = 0;

            // The command is executed when the dialog is open, to ensure it appears before the command executes.
            // This prevents a main thread exception, if the command operation freezes the UI.
            this.ContentRendered += (o, e) =>
            {
                // timer to close dialog after a period if operation is quick.
                _timer.Start();
                // Execute runs on the UI thread, so no tick is handled until it returns. For a
                // long reset the open period mostly counts from its end.
                _cmd.Execute();
            };

            // Blocks the main UI thread with a modal dialog whilst the operation is executing.
            ShowDialog();
        }

        /// <summary>
        /// constructor of class with the default dialog open period 5 second
        /// </summary>
        internal CommandInProgressDialog(IDevice drv, CommandExecutor cmd) : this(drv, cmd, DefaultDialogOpenPeriod)
        { }

        /// <summary>
        /// Leaves the executor unset, so only the layout is built.
        /// </summary>
        public CommandInProgressDialog()
        {
            InitializeComponent();
        }

        private void OnCommandExecutionFailed(string failureText)
        {
            CommandFailureText = failureText;
            // All four properties are computed from the executor's failure flag, so each needs its
            // own notification.
            RaisePropertyChanged(nameof(HasCommandFailed));
            RaisePropertyChanged(nameof(IsCommandExecuting));
            RaisePropertyChanged(nameof(CommandFailureText));
            RaisePropertyChanged(nameof(CommandActionString));
        }

        /// <summary>
        /// timer to close dialog after a period if operation is quick.
        /// Do not close it if command failed.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // With the pre-increment, a period of 1 closes on the first tick, and so does 0 or
            // less.
            if (++_count >= _dialogOpenPeriod)
            {
                _timer.Tick -= OnTimerTick;
                _timer.Stop();
                _timer = null;
                // After a failure the timer is gone and only the OK button closes the window.
                if(!HasCommandFailed)
                    Close();
            }
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            WeakEventManager.HandleEvent("PropertyChanged", new object[] { this, new PropertyChangedEventArgs(propertyName) });
        }
    }
}
