/*
 * Runs one firmware package through a package processor on the keypad connection and reports its
 * progress as status text and a percentage. The constructor creates the processor and subscribes
 * to its action and file transfer progress. Start processes and then executes the package. Dispose
 * unsubscribes, disposes the processor and terminates the connection, so this view model owns
 * both.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.KeypadTool.Strings;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Packages;
using FenveZa.Packages.Enums;
using FenveZa.Packages.Progress;

namespace FenveZa.Connect.Views.KeypadTool.Dialogs
{
    /// <summary>
    /// Runs an advanced keypad's firmware package (.firmware, a FenveZa.Packages package) over the keypad's
    /// connection: the package is unpacked and its action script run when Start is given, with its progress and
    /// outcome shown; the connection is terminated when the view model is disposed.
    /// </summary>
    public class PackageManagerViewModel : ViewModelBase
    {
        private readonly IConnection _connection;
        private readonly PackageProcessor _processor;
        private ICommand _startCommand;
        private string _statusText;
        private int _progress;
        private bool _isBusy;
        private int _actionsDone;

        public PackageManagerViewModel(string packagePath, IConnection connection, IDevice device)
        {
            _connection = connection;
            Device = device;
            PackageName = Path.GetFileName(packagePath);
            _processor = new PackageProcessor(packagePath, connection);
            _processor.Progress.ProgressChanged += OnActionProgress;
            _processor.FileTransferProgressUpdated += OnFileTransferProgress;
            // A null connection shows the connection-lost text, and the start command then stays
            // disabled.
            _statusText = connection == null ? SR.ConnectionLost : SR.PMReadyToBeginMsg;
        }

        public IDevice Device { get; }

        public string PackageName { get; }

        public string StatusText
        {
            get => _statusText;
            private set { _statusText = value; RaisePropertyChanged(nameof(StatusText)); }
        }

        /// <summary>Percent of the package's actions done.</summary>
        public int Progress
        {
            get => _progress;
            private set { _progress = value; RaisePropertyChanged(nameof(Progress)); }
        }

        public bool IsBusy
        {
            get => _isBusy;
            // Asks WPF's command manager to requery can-execute, so the start command's state
            // follows the busy flag.
            private set { _isBusy = value; RaisePropertyChanged(nameof(IsBusy)); CommandManager.InvalidateRequerySuggested(); }
        }

        public ICommand StartCommand => _startCommand ?? (_startCommand = new DelegateCommand(async () => await Start(),
            () => !IsBusy && _connection != null && _processor.OverallStatus == Status.Ready));

        public async Task Start()
        {
            IsBusy = true;
            _actionsDone = 0;
            Progress = 0;
            StatusText = SR.UpdatingFirmware;
            try
            {
                await _processor.ProcessPackage();
                // The package is processed before it is executed. Progress is then forced to 100
                // whatever the outcome, and only the text tells success from failure.
                await _processor.ExecuteProcess();
                Progress = 100;
                StatusText = _processor.OverallStatus == Status.Complete ? SR.PMFwTransferCompleteMsg : SR.PMTransferFailedMsg + " " + _processor.CurrentStatus;
            }
            catch (Exception e)
            {
                // A failure from either step ends here with the exception's message, so it never
                // reaches the command.
                StatusText = SR.PMTransferFailedMsg + " " + e.Message;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnActionProgress(object sender, ActionProgressReport report)
        {
            _actionsDone += report.ActionIncrement;
            // Integer percent of actions done: for example, 3 of 8 actions gives 300 / 8 = 37. The
            // guard avoids dividing by zero, and the cap holds the value at 100 if the increments
            // overrun the total.
            if (_processor.TotalActions > 0)
            {
                Progress = Math.Min(100, 100 * _actionsDone / _processor.TotalActions);
            }
            StatusText = report.ActionName + ": " + report.Status;
        }

        private void OnFileTransferProgress(object sender, TransferProgressEventArgs e)
        {
            // Only the text shows transfer progress; the Progress percentage is not changed.
            StatusText = string.Format(SR.PMProgressChangedText, e.Progress);
        }

        public override void Dispose()
        {
            // Handlers are removed before the processor is disposed, so later events no longer
            // reach this view model.
            _processor.Progress.ProgressChanged -= OnActionProgress;
            _processor.FileTransferProgressUpdated -= OnFileTransferProgress;
            _processor.Dispose();
            _connection?.Terminate();
            base.Dispose();
        }
    }
}
