/*
 * Runs one project command over the selected drives in turn, showing status and progress for each
 * drive in a dialog. The constructor wraps each selected drive in a DriveOverviewAction, wires the
 * Execute and AbortFromPause commands and, for file-transfer commands, asks for a source file
 * straight away. The single Execute command acts on _commandState: from None it starts the
 * sequential loop, while Running it aborts, and while Paused it resumes. The loop rereads
 * _commandState after each await, so a button press handled on the UI thread changes its course at
 * the next check. SetPaused polls until a press moves the state out of Paused.
 */
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
using FenveZa.Connect.Views.ProjectOverview.Commands.MultiDeviceCommands;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Enums;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.Properties;
using FenveZa.Connect.Views.ProjectOverview.Settings;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    public class MultiDeviceCmdViewModel : ViewModelBase
    {
        private const int CommsRestoreDelay = 10;
        private bool _canClose;
        private string _executeBtnLabel;
        private bool _cmdExecuting;
        private bool _executePrompted;
        private bool _pauseAboutBtnVisible;
        private bool _executeBtnEnabled = true;
        private readonly IProjectCommand _multiActionDevCmd;
        private MultiDeviceCommandState _commandState;
        private ProjectCommandSettings _commandSettings;
        private string _currentCommandAction;
        private string _selectedSourceFile;

        /// <summary>
        /// A null settings object or a null setting value both count as false, so a failure then
        /// pauses the run instead of stopping it.
        /// </summary>
        private bool ShouldStopOnFailure => (bool?)_commandSettings?.GetSettingValue(Properties.Resources.StopOnFailureSettings) == true;

        public IEnumerable<DriveOverview> SelectedDriveOverviews { get; }
        public ObservableCollection<DriveOverviewAction> SelectedDrives { get; }
        public DriveOverviewAction ActioningDrive { get; private set; }

        public string Title { get; set; }

        /// <summary>
        /// The icon used.
        /// </summary>
        public BitmapFrame CommandIcon => BitmapFrame.Create(_multiActionDevCmd.ImageUri);

        /// <summary>
        /// Builds a new Image and BitmapImage every time the property is read.
        /// </summary>
        public Image CommandImage => new Image { Source = new BitmapImage(_multiActionDevCmd.ImageUri) };

        public double ParentHeight => Application.Current.MainWindow.Height;

        public double ParentWidth => Application.Current.MainWindow.Width;

        /// <summary>
        /// For enabling or disabling the 'Close' button.
        /// </summary>
        public bool CanClose
        {
            get => _canClose;
            set
            {
                if (_canClose == value) return;
                _canClose = value;
                RaisePropertyChanged(nameof(CanClose));
            }
        }

        /// <summary>
        /// The text on the start/stop action button.
        /// </summary>
        public string ExecuteBtnLabel
        {
            get => _executeBtnLabel;
            set
            {
                if (_executeBtnLabel == value) return;
                _executeBtnLabel = value;
                RaisePropertyChanged(nameof(ExecuteBtnLabel));
                // Also notifies CurrentCommandAction, so the status text binding refreshes
                // whenever the button label changes.
                RaisePropertyChanged(nameof(CurrentCommandAction));
            }
        }

        /// <summary>
        /// Enables/disables the start/stop action button.
        /// </summary>
        public bool ExecuteBtnEnabled
        {
            get => _executeBtnEnabled;
            set
            {
                if (_executeBtnEnabled == value) return;
                _executeBtnEnabled = value;
                RaisePropertyChanged(nameof(ExecuteBtnEnabled));
            }
        }

        /// <summary>
        /// Controls the visibility of the pause/abort button
        /// </summary>
        public bool PauseAbortBtnVisible
        {
            get => _pauseAboutBtnVisible;
            set
            {
                if (_pauseAboutBtnVisible == value) return;
                _pauseAboutBtnVisible = value;
                RaisePropertyChanged(nameof(PauseAbortBtnVisible));
            }
        }

        /// <summary>
        /// Used to display state of action for user feedback.
        /// </summary>
        public string CurrentCommandAction
        {
            get => _currentCommandAction;
            set
            {
                if (_currentCommandAction == value) return;
                _currentCommandAction = value;
                RaisePropertyChanged(nameof(CurrentCommandAction));
            }
        }

        /// <summary>
        /// Only when in abort state
        /// </summary>
        public string AbortCommandButtonLabel => SR.MultiDeviceCmd_StopLabel;

        /// <summary>
        /// TRUE if this is a file transfer commnad
        /// </summary>
        public bool IsFileTransferCommand => _multiActionDevCmd is IFileTransferProjectCommand;

        /// <summary>
        /// The source file used for file transfer commands.
        /// </summary>
        public string SelectedSourceFile
        {
            get => _selectedSourceFile;
            set
            {
                // Ignored for commands that are not file transfers. The value goes both into the
                // backing field and into the command's SourceFilePath. NoSourceFile is notified as
                // well because it is read from the command.
                if (!IsFileTransferCommand || _selectedSourceFile == value) return;
                ((IFileTransferProjectCommand)_multiActionDevCmd).SourceFilePath = _selectedSourceFile = value;
                RaisePropertyChanged(nameof(SelectedSourceFile));
                RaisePropertyChanged(nameof(NoSourceFile));
            }
        }

        /// <summary>
        /// For passive data bindings only, as it's not automatically notified.
        /// </summary>
        public bool NoSourceFile
        {
            // Returns false for commands that are not file transfers, because the null-conditional
            // result is null, which does not equal false.
            get => ((_multiActionDevCmd as IFileTransferProjectCommand)?.HasValidSourceFile == false);
        }

        public ICommand Execute { get; }
        public ICommand AbortFromPause { get; }
        public ICommand GetSourceFile { get; }

        public MultiDeviceCmdViewModel(IProjectCommand madCmd, ProjectOverviewViewModel context)
        {
            _multiActionDevCmd = madCmd;
            _commandSettings = context.ProjectCommandSettings;
            SelectedDriveOverviews = context.SelectedDriveOverviews;

            SelectedDrives = new ObservableCollection<DriveOverviewAction>();
            foreach (DriveOverview driveOverview in SelectedDriveOverviews)
            {
                // Each wrapper is told whether the command works only on online drives.
                SelectedDrives.Add(new DriveOverviewAction(driveOverview, _multiActionDevCmd.OnlineOnlyCommand));
            }

            Title = _multiActionDevCmd.Name;
            // Sets the idle state: state None, idle message, Close enabled and the button labelled
            // Start.
            IsExecuting(false);

            Execute = new MultiDeviceDialogCommand(ExecuteCommandAsync);
            AbortFromPause = new MultiDeviceDialogCommand(AbortFromPauseCommandAsync);

            if (_multiActionDevCmd.SupportsProgress)
            {
                _multiActionDevCmd.ProgressChanged += OnCmd_ProgressChanged;
            }

            _commandState = MultiDeviceCommandState.None;

            // See if this is a file transfer command.
            if (_multiActionDevCmd is IFileTransferProjectCommand ftPrjCmd)
            {
                // Clears any earlier path and then opens the file dialog at once by running
                // SetSourceFileCommand on this view model. If the dialog is cancelled,
                // SelectedSourceFile stays null.
                ftPrjCmd.SourceFilePath = null;
                GetSourceFile = new SetSourceFileCommand();
                GetSourceFile.Execute(this);
            }
        }

        private async Task AbortFromPauseCommandAsync()
        {
            // Only changes the state. SetPaused sees Aborted and returns, and the main loop then
            // marks every remaining drive Skipped.
            _commandState = MultiDeviceCommandState.Aborted;
            await Task.CompletedTask;
        }

        private async Task ExecuteCommandAsync()
        {
            // The flag is set before the question is shown and is never reset, so the prompt
            // appears at most once per dialog. Answering No returns before any state changes, and
            // a later press runs without asking again.
            if (_multiActionDevCmd.PromptContinueOnExecute && !_executePrompted)
            {
                _executePrompted = true;

                if (ThemedMessageBox.Show(string.Format(SR.ConfirmMultiDeviceActionText, Title.ToLowerInvariant()),
                    SR.ConfirmMultiDeviceActionCaption,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.No)
                    return;
            }

            // The same button means Stop while running, Resume while paused, and Start otherwise.
            if (_commandState == MultiDeviceCommandState.Running)
            {
                SetAborting();
            }
            else if (_commandState == MultiDeviceCommandState.Paused)
            {
                _commandState = MultiDeviceCommandState.Running;
            }
            else
            {
                IsExecuting(true);

                // Drives that are already offline at the start are recorded here so that the loop
                // does not wait for their communications to return.
                List<DriveOverviewAction> initOfflineDevices = new List<DriveOverviewAction>();
                foreach (DriveOverviewAction driveAction in SelectedDrives)
                {
                    driveAction.UpdateActionStatus(ActionStatus.Pending);

                    if (_multiActionDevCmd.RequiresPreOnlineCheck && !driveAction.DriveStatus.IsOnline)
                    {
                        initOfflineDevices.Add(driveAction);
                    }
                }

                foreach (DriveOverviewAction driveAction in SelectedDrives)
                {
                    ActioningDrive = driveAction;
                    ActioningDrive.UpdateActionStatus(ActionStatus.InProgress);
                    bool pause = false;
                    ActioningDrive.ActionProgress = 0;
                    // Yields briefly so the UI can redraw the status and handle any pending click
                    // before the abort check.
                    await Task.Delay(20);

                    // Check if action has been aborted
                    if (_commandState == MultiDeviceCommandState.Aborted)
                    {
                        // Update drive status to reflect cancel
                        ActioningDrive.UpdateActionStatus(ActionStatus.Skipped);
                    }
                    else
                    {
                        // Only a drive that was online at the start and has since dropped is
                        // waited on. A drive that was offline from the start goes straight to
                        // DetermineInclusion.
                        if (!ActioningDrive.DriveStatus.IsOnline && _multiActionDevCmd.RequiresPreOnlineCheck)
                        {
                            // Don't resuscitate drives that were initially offline.
                            if (!initOfflineDevices.Contains(ActioningDrive))
                            {
                                // NOTE: In communications loss action => wait for comms
                                await MonitorForComms(ActioningDrive);
                            }
                        }

                        // Check whether to skip the drive or not
                        if (_commandState == MultiDeviceCommandState.Aborted)
                        {
                            // Stop was pressed while waiting for comms
                            ActioningDrive.UpdateActionStatus(ActionStatus.Skipped);
                        }
                        else if (!_multiActionDevCmd.DetermineInclusion(ActioningDrive.Drive, out string skipReason))
                        {
                            // The drive will not be actioned on.
                            ActioningDrive.UpdateActionStatus(ActionStatus.Skipped, skipReason);
                        }
                        else
                        {
                            bool success = false;

                            // Background commands are awaited. Otherwise PerformAction returns a
                            // delegate that is invoked at once on the current thread.
                            if (_multiActionDevCmd.IsBackground)
                            {
                                success = await _multiActionDevCmd.PerformActionAsync(ActioningDrive);
                            }
                            else
                            {
                                success = _multiActionDevCmd.PerformAction(ActioningDrive.Drive)();
                            }

                            ActionStatus resultStatus = ActionStatus.Done;

                            // A failure counts as Aborted if Stop was pressed while the action
                            // ran, and as Error otherwise.
                            if (!success)
                            {
                                if (_commandState == MultiDeviceCommandState.Aborted)
                                {
                                    resultStatus = ActionStatus.Aborted;
                                }
                                else
                                {
                                    resultStatus = ActionStatus.Error;
                                }
                            }

                            ActioningDrive.UpdateActionStatus(resultStatus);

                            // A failure on the last drive neither pauses nor aborts, because the
                            // loop ends anyway. Like a success, it refreshes the drive status
                            // instead. For drives A, B and C, a failure on B pauses or stops the
                            // run, while a failure on C does not.
                            if (!success && !ActioningDrive.Equals(SelectedDrives.Last()))
                            {
                                // We've had a failed job
                                if (ShouldStopOnFailure)
                                {
                                    // Handle it explicitly the same as pressing stop
                                    SetAborting();
                                }
                                else
                                {
                                    // Pause the queueing sequence
                                    pause = true;
                                }
                            }
                            else
                            {
                                ActioningDrive.RefreshDriveStatus();
                            }
                        }
                    }

                    // Every drive ends at 100 percent, including skipped ones.
                    ActioningDrive.ActionProgress = 100;

                    if (pause)
                    {
                        // Holds the loop here until the user resumes or aborts.
                        await SetPaused();
                    }

                    // Check that we're not in the process of aborting
                    if (_commandState == MultiDeviceCommandState.Running)
                    {
                        // Give the drive a chance to recover after the command.
                        await Task.Delay(_multiActionDevCmd.PostCommandDelay);
                    }
                }

                // Returns to idle after the last drive, whether the run finished or was aborted,
                // and re-enables the button.
                IsExecuting(false);
            }

            await Task.CompletedTask;
        }

        private async Task MonitorForComms(DriveOverviewAction drive)
        {
            // Counts half-second ticks: 20 × 500 ms gives at most 10 seconds. On even counts the
            // status shows count / 2 as the seconds left, so 20 shows "10", 18 shows "9" and 2
            // shows "1". The wait does not check _commandState, so a Stop pressed during it takes
            // effect only after it ends.
            int count = 20; // 20 = 10 seconds

            while (count > 0)
            {
                if (count % 2 == 0)
                {
                    // Status updates are sent to the UI thread through the dispatcher because this
                    // loop runs after awaits.
                    Application.Current.Dispatcher.Invoke(() => ActioningDrive.UpdateActionStatus(ActionStatus.AwaitingComms, string.Format("{0}", count / 2), showDetailInStatus: true));
                }

                await Task.Delay(500);

                if (drive.DriveStatus.IsOnline)
                {
                    break;
                }

                count--;
            }

            // Restores InProgress whether or not communications came back. The caller then decides
            // through the abort check and DetermineInclusion.
            Application.Current.Dispatcher.Invoke(() => ActioningDrive.UpdateActionStatus(ActionStatus.InProgress));
        }

        private async Task SetPaused()
        {
            // Shows the paused message, relabels the button Resume and shows the abort button,
            // then polls every millisecond. ExecuteCommandAsync sets Running to resume, and
            // AbortFromPauseCommandAsync sets Aborted to stop.
            _commandState = MultiDeviceCommandState.Paused;
            CurrentCommandAction = SR.MultiDeviceCmdPausedMsg;
            ExecuteBtnLabel = SR.MultiDeviceCmd_ResumeLabel;
            PauseAbortBtnVisible = true;

            while (_commandState == MultiDeviceCommandState.Paused)
            {
                await Task.Delay(1);
            }

            // If we've resumed then set pause btn to stop (running)
            if (_commandState == MultiDeviceCommandState.Running)
            {
                // The label goes back to Stop only on resume; after an abort it stays as it is
                // until IsExecuting(false) resets it.
                ExecuteBtnLabel = SR.MultiDeviceCmd_StopLabel;
            }

            PauseAbortBtnVisible = false;
        }

        /// <summary>
        /// Cancels any running file transfer and disables the button, so no further press is
        /// handled until IsExecuting re-enables it at the end of the loop.
        /// </summary>
        private void SetAborting()
        {
            // Cancel any file transfer functionality in place.
            if (_multiActionDevCmd is IFileTransferProjectCommand fileTransfer)
            {
                fileTransfer.Cancel();
            }

            _commandState = MultiDeviceCommandState.Aborted;
            CurrentCommandAction = SR.MultiDeviceCmdAbortingMsg;
            ExecuteBtnLabel = SR.MultiDeviceCmd_AbortingLabel;
            ExecuteBtnEnabled = false;
        }

        /// <summary>
        /// Keeps the state, status text, Close availability and button label in step with each
        /// other. The button is always re-enabled here, which undoes the disabling done in
        /// SetAborting.
        /// </summary>
        private void IsExecuting(bool executing)
        {
            if (executing)
            {
                _commandState = MultiDeviceCommandState.Running;
                CurrentCommandAction = SR.MultiDeviceCmdRunningMsg;
            }
            else
            {
                _commandState = MultiDeviceCommandState.None;
                CurrentCommandAction = SR.MultiDeviceCmdIdleMsg;
            }

            _cmdExecuting = executing;
            CanClose = !_cmdExecuting;
            ExecuteBtnLabel = _cmdExecuting ? SR.MultiDeviceCmd_StopLabel : SR.MultiDeviceCmd_StartLabel;
            ExecuteBtnEnabled = true;
        }

        private void OnCmd_ProgressChanged(object sender, CommandProgressEventArgs e)
        {
            // Progress is ignored before the first drive starts and when the event is not marked
            // as initiated. Updates are sent to the UI thread because the event may be raised from
            // another thread.
            if (ActioningDrive != null && e.Initiated)
            {
                Application.Current.Dispatcher.Invoke(() => ActioningDrive.ActionProgress = e.Progress);
            }
        }

        /// <summary>
        /// Does nothing unless the parameter is a MultiDeviceCmdViewModel. The dialog shows only
        /// .app and .hwv2app files, and a chosen file goes through SelectedSourceFile so that the
        /// command and bindings are updated. CanExecute is always true, and CanExecuteChanged is
        /// never raised.
        /// </summary>
        private class SetSourceFileCommand : ICommand
        {
            public event System.EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter)
            {
                if (parameter is MultiDeviceCmdViewModel cmdVm)
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Filter = "App Files (*.app;*.hwv2app)|*.app;*.hwv2app";
                    if (dlg.ShowDialog() == true) { cmdVm.SelectedSourceFile = dlg.FileName; };
                }
            }
        }
    }
}
