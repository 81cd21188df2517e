/*
 * Runs a single file, parameter, user-program or webpage transfer to or from a device inside a
 * modal WPF dialog and shows its progress and outcome. Each public entry method stores the
 * transfer request in fields and opens the dialog with ShowDialog, which blocks until the window
 * closes; once the content has rendered, CreateAndStartJob builds the job unless one was already
 * given and QueueJob hands it to the transfer manager. Job events then update the bound progress,
 * result and button properties until OnTransferCompleted picks the final button, may close the
 * dialog and unsubscribes. ForInteractiveDownload must be called before an entry method, because
 * it turns off the automatic start and waits for the user to press Download.
 */
namespace FenveZa.Services.TransferManager.UI.Dialogs
{
    using QuaneniaSoftware.Windows.Controls.Ribbon;
    using FenveZa.ActivityShell.Application.Settings;
    using FenveZa.Common.Files;
    using FenveZa.Common.Utils;
    using FenveZa.Common.Utils.General;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.TransferManager.UI.Functions;
    using FenveZa.Services.TransfersEx;
    using FenveZa.Slots;
    using FenveZa.Transfers;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Windows.Controls;
    using System.Linq;
    using FenveZa.Services.TransferManager.UI.Strings;

    /// <summary>
    /// Shows a simple progress dialog whilst performing the requested file/parameter transfer.
    /// </summary>
    [Export(typeof(ISimpleTransferDialog))]
    [Export(typeof(ISimpleTransferDialogEx))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SimpleTransferDialog : RibbonWindow, ISimpleTransferDialogEx, ISimpleTransferDialog, INotifyPropertyChanged
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Standard path of the webpages in the drive
        /// </summary>
        private const string WebpagesTargetString = "/rofs/.image.fsi";

        /// <summary>
        /// The "SaveAfterDownload" setting key for the user settings.
        /// </summary>
        private const string SaveAfterDownloadSettingsKey = "app.dialogs.transfer.keys.saveafterdownload";

        /// <summary>
        /// The "ResetAfterDownload" setting key for the user settings.
        /// </summary>
        private const string ResetAfterDownloadSettingsKey = "app.dialogs.transfer.keys.resetafterdownload";

        /// <summary>
        /// Supplied by MEF composition before any entry method runs; QueueJob submits every job
        /// through it.
        /// </summary>
        [Import]
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "IMEF import")]
        private ITransferManager _transferManager;

        /// <summary>
        /// Builds the read and write jobs for file, data, parameter and webpage transfers.
        /// </summary>
        [Import]
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "IMEF import")]
        private ITransferJobFactory _jobFactory;

        /// <summary>
        /// Backing store for SaveAfterDownload and ResetAfterDownload, which are kept as the
        /// integers 1 and 0.
        /// </summary>
        [Import("UserSettings", typeof(ISettings))]
        private ISettings _userSettings;

        /// <summary>
        /// The job whose events are currently subscribed; set by QueueJob and set back to null by
        /// CleanUpJob, so it is null before a start and after completion.
        /// </summary>
        private ITransferJob _activeJob;

        /// <summary>
        /// When true, OnContentRendered starts the transfer without user input;
        /// ForInteractiveDownload clears it so the Download button starts it instead.
        /// </summary>
        private bool _autoStart = true;

        /// <summary>
        /// The job handed in by the caller or built by CreateAndStartJob. Unlike _activeJob it
        /// survives CleanUpJob, so it feeds the returned TransferDialogResult and lets Retry queue
        /// the same job again.
        /// </summary>
        private ITransferJob _requestedJob;

        private TransferType _type;

        private TransferDirection _direction;

        private IParameterFile _file;

        private IDevice _device;

        private string _path;

        /// <summary>
        /// Reset for each new job and each sub-job of a compound job, so the first progress event
        /// after that decides whether progress is indeterminate.
        /// </summary>
        private bool _hadFirstProgressUpdate = false;

        private string _resultSummaryText;

        private string _currentJobTitle;

        private TransferResultItemList _jobResults;

        private CloseDialogOptions _closeOption;

        private string _progressText;

        private bool _isProgressIndeterminate;

        private int _progress;

        private TransferProgressState _progressState;

        private string _resultText;

        private TransferResult _result;

        private DialogButtonAction _buttonAction;

        /// <summary>
        /// When not null, this title replaces the active job's title in DialogTitle.
        /// </summary>
        private string _overridingTitle = null;

        /// <summary>
        /// Set only by ForInteractiveDownload; turns on the save and reset steps that follow a
        /// successful transfer.
        /// </summary>
        private bool _optionalSaveResetAfterTransfer;

        #region Construction

        public SimpleTransferDialog()
        {
            // Binds this window to its own properties, so the XAML bindings read the view-model
            // members declared below.
            this.InitializeComponent();

            this.DataContext = this;

            // The download options stay hidden unless ForInteractiveDownload shows them, and
            // QueueJob hides them again once a job starts.
            this.DownloadOptionsGrid.Visibility = Visibility.Collapsed;

            try
            {
                this.Owner = Application.Current.MainWindow;
            }
            catch
            {
                // if the application is shut down while we are attempting to open the window
                // then Application.Current can be null. In that case, just stop; there is nothing left
                // to do anyway.
            }
        }

        #endregion

        #region Settings Properties

        /// <summary>
        /// Stored as 1 or 0 under its settings key; an unset key reads as 1, so both options
        /// default to on.
        /// </summary>
        public bool ResetAfterDownload
        {
            get => this._userSettings.ReadInt(ResetAfterDownloadSettingsKey, 1) == 1;

            set
            {
                this._userSettings.Write(ResetAfterDownloadSettingsKey, value ? 1 : 0);
                this.RaisePropertyChanged(nameof(this.ResetAfterDownload));
            }
        }

        public bool SaveAfterDownload
        {
            get => this._userSettings.ReadInt(SaveAfterDownloadSettingsKey, 1) == 1;

            set
            {
                this._userSettings.Write(SaveAfterDownloadSettingsKey, value ? 1 : 0);
                this.RaisePropertyChanged(nameof(this.SaveAfterDownload));
            }
        }

        #endregion

        #region ViewModel Properties

        /// <summary>
        /// Decides what the single action button does, together with its text, image and enabled
        /// state.
        /// </summary>
        public DialogButtonAction ButtonAction
        {
            get
            {
                return this._buttonAction;
            }

            private set
            {
                if (this._buttonAction == value)
                {
                    return;
                }

                this._buttonAction = value;

                // ActionButtonText and ActionButtonImage are derived from this value, so they are
                // raised as well, and the requery makes WPF call DoCanAction again for the new
                // action.
                this.RaisePropertyChanged(nameof(this.ButtonAction));
                this.RaisePropertyChanged(nameof(this.ActionButtonText));
                this.RaisePropertyChanged(nameof(this.ActionButtonImage));

                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Gets the currently active <see cref="ITransferJob" />.
        /// </summary>
        public ITransferJob ActiveJob => this._activeJob;

        /// <summary>
        /// Gets the progress of the <see cref="ActiveJob" />.
        /// </summary>
        public int Progress
        {
            get => this._progress;

            private set
            {
                if (this._progress == value)
                {
                    return;
                }

                this._progress = value;
                this.RaisePropertyChanged(nameof(this.Progress));
            }
        }

        /// <summary>
        /// Gets the progress state of the <see cref="ActiveJob" />.
        /// </summary>
        public TransferProgressState ProgressState
        {
            get => this._progressState;

            set
            {
                if (this._progressState == value)
                {
                    return;
                }

                this._progressState = value;
                this.RaisePropertyChanged(nameof(this.ProgressState));
            }
        }

        /// <summary>
        /// Gets the remaining transfer time of the <see cref="ActiveJob" />.
        /// </summary>
        public TimeSpan RemainingTime { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ActiveJob" />'s progress is indeterminate.
        /// </summary>
        /// <remarks>
        /// This value should be bound to the <c>IsIndeterminate</c> property of the progress bar.
        /// </remarks>
        public bool IsProgressIndeterminate
        {
            // The setter has no equality check, so it raises PropertyChanged on every assignment.
            get
            {
                return this._isProgressIndeterminate;
            }

            private set
            {
                this._isProgressIndeterminate = value;
                this.RaisePropertyChanged(nameof(this.IsProgressIndeterminate));
            }
        }

        /// <summary>
        /// Gets the <see cref="ActiveJob" />'s current progress as a text value, for display in the progress bar.
        /// </summary>
        public string ProgressText
        {
            get => this._progressText;

            private set
            {
                if (this._progressText == value)
                {
                    return;
                }

                this._progressText = value;
                this.RaisePropertyChanged(nameof(this.ProgressText));
            }
        }

        /// <summary>
        /// Gets the results of the current job.
        /// </summary>
        public TransferResultItemList Results
        {
            get
            {
                return this._jobResults;
            }

            set
            {
                this._jobResults = value;
                this.RaisePropertyChanged(nameof(this.Results));
                // ResultsAvailable is computed from this list, so it is raised together with
                // Results.
                this.RaisePropertyChanged(nameof(this.ResultsAvailable));
            }
        }

        /// <summary>
        /// Gets a value indicating whether results are available.
        /// </summary>
        public bool ResultsAvailable
        {
            get
            {
                // False both when no list is set (CleanUpJob and QueueJob clear it) and when the
                // list is empty.
                return this._jobResults != null && this._jobResults.Count > 0;
            }
        }

        /// <summary>
        /// Gets the text to display once the active job has finished, in <see cref="DialogButtonAction.Close"/> state.
        /// </summary>
        public string ResultText
        {
            get
            {
                return this._resultText;
            }

            set
            {
                this._resultText = value;
                this.RaisePropertyChanged(nameof(this.ResultText));
            }
        }

        /// <summary>
        /// Gets the <see cref="TransferResult"/> of the current job, in <see cref="DialogButtonAction.Close"/> state.
        /// </summary>
        public TransferResult Result
        {
            get
            {
                return this._result;
            }

            set
            {
                this._result = value;
                this.RaisePropertyChanged(nameof(this.Result));
            }
        }

        /// <summary>
        /// Gets the summary text to display once the active job has finished.
        /// </summary>
        public string ResultSummaryText
        {
            get
            {
                return this._resultSummaryText;
            }

            private set
            {
                this._resultSummaryText = value;
                this.RaisePropertyChanged(nameof(this.ResultSummaryText));
            }
        }

        /// <summary>
        /// Gets the title of the dialog.
        /// </summary>
        public string DialogTitle
        {
            // The override title comes first, then the active job's title, then the initialising
            // text. With no override, the title falls back to the initialising text once
            // CleanUpJob clears the active job.
            get { return this._overridingTitle ?? (this._activeJob != null ? this._activeJob.Title : Strings.SR.InitialisingTitle); }
        }

        /// <summary>
        /// Gets the title of the current job.
        /// </summary>
        public string CurrentJobTitle
        {
            get
            {
                return this._currentJobTitle;
            }

            set
            {
                this._currentJobTitle = value;
                this.RaisePropertyChanged(nameof(this.CurrentJobTitle));
            }
        }

        /// <summary>
        /// Gets a value indicating how to format <see cref="DialogActionCommand"/> on the action button.
        /// </summary>
        public string ActionButtonText
        {
            get
            {
                // Any value not listed falls back to the Close text.
                switch (this.ButtonAction)
                {
                    case DialogButtonAction.Cancel: return @Strings.SR.ActionButtonText_Cancel;
                    case DialogButtonAction.Close: return @Strings.SR.ActionButtonText_Close;
                    case DialogButtonAction.Retry: return @Strings.SR.ActionButtonText_Retry;
                    case DialogButtonAction.Download: return @Strings.SR.ActionButtonText_Download;

                    default: return @Strings.SR.ActionButtonText_Close;
                }
            }
        }

        /// <summary>
        /// Gets the image definition for the action button, matching the action.
        /// </summary>
        public Uri ActionButtonImage
        {
            get
            {
                // Cancel and Close share the cross image; any other action has no image.
                switch (this.ButtonAction)
                {
                    case DialogButtonAction.Cancel:
                    case DialogButtonAction.Close:
                        return PackUriHelper.CreateAssemblyRelativeUri("Images/Cross.png");

                    case DialogButtonAction.Retry:
                        return PackUriHelper.CreateAssemblyRelativeUri("Images/Repeat.png");

                    case DialogButtonAction.Download:
                        return PackUriHelper.CreateAssemblyRelativeUri("Images/Download.png");

                    default: return null;
                }
            }
        }

        /// <summary>
        /// A new DelegateCommand is built on every read; DoCanAction controls whether the button is
        /// enabled.
        /// </summary>
        public ICommand DialogActionCommand => new DelegateCommand(this.DoAction, this.DoCanAction);

        /// <summary>
        /// Carries out the action currently shown on the button; ButtonAction is changed by
        /// ForInteractiveDownload, QueueJob and OnTransferCompleted.
        /// </summary>
        private void DoAction()
        {
            switch (this.ButtonAction)
            {
                case DialogButtonAction.Download:
                    this.CreateAndStartJob();
                    break;

                case DialogButtonAction.Cancel:
                    this.DoCancel();
                    break;

                case DialogButtonAction.Close:
                    this.DoClose();
                    break;

                case DialogButtonAction.Retry:
                    // CleanUpJob(true) also clears the results and texts of the failed attempt.
                    // _requestedJob still holds the last job, so CreateAndStartJob builds nothing
                    // new and queues that same job instance again.
                    this.CleanUpJob(true);

                    this.Progress = 0;
                    // RemainingTime has no change notification, so this reset shows up in the UI
                    // only after the next progress event raises it.
                    this.RemainingTime = default(TimeSpan);

                    this.CreateAndStartJob();
                    break;

                default:
                    if (this.DialogResult.HasValue)
                    {
                        this.DialogResult = true;
                    }
                    else
                    {
                        SimpleTransferDialog.Logger.Warn("GUARDED NULLREF - DialogResult was null (SimpleTransferDialog.DoAction)");
                    }

                    break;
            }
        }

        private void DoClose()
        {
            this.Close();
        }

        /// <summary>
        /// Creates a Parameter, Read/Write User Program or Webpages job according to the TransferType and queues it.
        /// </summary>
        private void CreateAndStartJob()
        {
            // A job is built here only when no entry method supplied one. File transfers always
            // arrive with a job already set, because their type has no case in this switch. If a
            // factory method returns null, nothing is queued and the dialog stays in its current
            // state.
            if (this._requestedJob == null)
            {
                switch (this._type)
                {
                    case TransferType.Ezquickstart:
                    case TransferType.UserProgram:
                        this._requestedJob = this.CreateUserProgramJob();
                        break;

                    case TransferType.Parameter:
                        this._requestedJob = this.CreateParameterJob();
                        break;
                    case TransferType.GarsmBin:
                        this._requestedJob = this.CreateWebpagesJob();
                        break;
                }
            }

            if (this._requestedJob != null)
            {
                this.QueueJob(this._requestedJob);
            }
        }

        /// <summary>
        /// While the action is Cancel, the button is enabled only when an active job exists, can
        /// cancel and is not already cancelling. Every other action is always enabled.
        /// </summary>
        private bool DoCanAction()
        {
            if (this.ButtonAction == DialogButtonAction.Cancel)
            {
                ITransferJob job = this._activeJob;

                if (job != null)
                {
                    return job.CanCancel && job.State != TransferState.Cancelling;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// UserCancelled makes a second click or close attempt do nothing after the first cancel
        /// request; the flag is set only when the job accepts cancellation.
        /// </summary>
        private void DoCancel()
        {
            if (!this.UserCancelled)
            {
                ITransferJob job = this._activeJob;
                if (job != null && job.CanCancel)
                {
                    this.UserCancelled = true;
                    job.Cancel();
                }
            }
        }

        #endregion

        #region Window Events

        /// <summary>
        /// Closing the window while a job runs does not close it. The close is vetoed and
        /// cancellation is requested; the window can close after OnTransferCompleted leaves the
        /// running state.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            ITransferJob job = this.ActiveJob;

            if (job?.State == TransferState.Running)
            {
                e.Cancel = true;
                this.DoCancel();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user cancelled the active job.
        /// </summary>
        public bool UserCancelled { get; private set; }

        #endregion

        #region ISimpleTransferDialog Members

        /// <summary>
        /// Initialises and starts a transfer using the specified <see cref="ITransferJob"/>.
        /// </summary>
        /// <param name="job">The job to transfer</param>
        /// <param name="device">The device to transfer to/from</param>
        /// <param name="dialogTitle">The title of the dialog - can be null or empty.</param>
        /// <returns>A <see cref="TransferDialogResult"/> that indicates success or failure.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Guard expression validates")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Guard expression validates")]
        public TransferDialogResult Start(ITransferJob job, IDevice device, string dialogTitle = null, CloseDialogOptions closeOptions = CloseDialogOptions.Standard)
        {
            // Both arguments are checked before any state changes; the other entry methods do not
            // check their arguments.
            Requires.NotNull(job, "job");
            Requires.NotNull(device, "device");

            this._requestedJob = job;

            this._device = device;

            this._type = job.Type;
            this._direction = job.Direction;
            // Assigned as given, so a null title also clears any title set earlier by
            // ForInteractiveDownload.
            this._overridingTitle = dialogTitle;
            this._closeOption = closeOptions;

            // Blocks until the dialog closes, so the result below reflects the finished transfer.
            this.ShowDialogAndStart();

            // _requestedJob can still be null here, for example when CreateParameterJob found no
            // connection settings on the device.
            return new TransferDialogResult(this._requestedJob);
        }

        /// <summary>
        /// IParameterFile parameter transfer.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <param name="file">The file.</param>
        /// <param name="device">The device to transfer to/from</param>
        /// <param name="closeOption">Option to indicate behavior after transfer is finished</param>
        /// <returns>A <see cref="TransferDialogResult"/> that indicates success or failure.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Guard expression validates")]
        public TransferDialogResult TransferParameterFile(TransferDirection direction, IParameterFile file, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.Standard)
        {
            // No job is built here; CreateAndStartJob later calls CreateParameterJob using the
            // stored direction, file and device.
            this._type = TransferType.Parameter;
            this._direction = direction;
            this._file = file;
            this._device = device;
            this._closeOption = closeOption;

            this.ShowDialogAndStart();

            return new TransferDialogResult(this._requestedJob);
        }

        /// <summary>
        /// IDevice user program transfer.
        /// </summary>
        /// <param name="type">Type of transfer (Read/Write)</param>
        /// <param name="direction">The direction.</param>
        /// <param name="path">Path of the user program (pc <=> device), normally available through FileFilters</param>
        /// <param name="device">The device to transfer to/from</param>
        /// <param name="closeOption">Option to indicate behavior after transfer is finished</param>
        /// <returns>A <see cref="TransferDialogResult"/> that indicates success or failure.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Guard expression validates")]
        public TransferDialogResult TransferFile(TransferType type, TransferDirection direction, string path, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.Standard)
        {
            // The type chooses the builder in CreateAndStartJob: UserProgram and Ezquickstart go
            // to CreateUserProgramJob, GarsmBin goes to CreateWebpagesJob, and any other type gets
            // no job.
            this._type = type;
            this._direction = direction;
            this._path = path;

            this._device = device;
            this._closeOption = closeOption;

            this.ShowDialogAndStart();

            return new TransferDialogResult(this._requestedJob);
        }

        /// <summary>
        /// Tranfers a file to/from a device and a specified destination.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="device">The device.</param>
        /// <param name="closeOption">Option to indicate behavior after transfer is finished</param>
        /// <returns>A <see cref="TransferDialogResult"/> that indicates success or failure.</returns>
        public TransferDialogResult TransferFile(
            string source,
            string destination,
            TransferDirection direction,
            IDevice device,
            CloseDialogOptions closeOption = CloseDialogOptions.Standard)
        {
            this._type = TransferType.File;

            // For a download, source is read from the device into destination; for an upload,
            // source is written to destination on the device.
            if (direction == TransferDirection.Download)
            {
                this._requestedJob = this._jobFactory.CreateReadFileJob(device, source, destination, FileTransferOptions.Default);
            }
            else
            {
                this._requestedJob = this._jobFactory.CreateWriteFileJob(device, source, destination, FileTransferOptions.Default);
            }

            this._direction = direction;
            this._device = device;

            this._closeOption = closeOption;

            this.ShowDialogAndStart();

            return new TransferDialogResult(this._requestedJob);
        }

        /// <summary>
        /// Writes data to the device.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="destination">The destination.</param>
        /// <param name="device">The device.</param>
        /// <param name="closeOption">Option to indicate behavior after transfer is finished</param>
        /// <returns>A <see cref="TransferDialogResult"/> that indicates success or failure.</returns>
        public TransferDialogResult WriteData(byte[] data, string destination, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.Standard)
        {
            // The job is built here and always writes to the device, so the direction is set to
            // Upload.
            this._type = TransferType.File;

            this._requestedJob = this._jobFactory.CreateWriteDataJob(device, data, destination, FileTransferOptions.Default);

            this._direction = TransferDirection.Upload;
            this._device = device;

            this._closeOption = closeOption;

            this.ShowDialogAndStart();

            return new TransferDialogResult(this._requestedJob);
        }

        /// <summary>
        /// Occurs when a requested transfer completes.
        /// </summary>
        public event EventHandler<TransferCompleteArgs> TransferComplete;

        #endregion

        #region ISimpleTransferDialogEx Members

        /// <summary>
        /// Puts the dialog in a state to allow the user to set any download options before download, along
        /// with an appropriate title and start button.
        /// </summary>
        /// <returns>
        /// The <see cref="ISimpleTransferDialog"/>.
        /// </returns>
        public ISimpleTransferDialog ForInteractiveDownload()
        {
            // This must come before the entry method that opens the dialog. It stops the automatic
            // start, shows the save and reset options, and makes the button start the transfer.
            this._autoStart = false;
            this._optionalSaveResetAfterTransfer = true;
            this.DownloadOptionsGrid.Visibility = Visibility.Visible;
            this.ButtonAction = DialogButtonAction.Download;

            this._overridingTitle = @Strings.SR.DownloadTitle;
            this.RaisePropertyChanged(nameof(this.DialogTitle));

            return this;
        }

        #endregion

        #region ITransferManager Event Handlers

        /// <summary>
        /// Called when the active transfer job's state changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnTransferStateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when a job finishes and turns its final State and Result into the result texts, the
        /// next button action and possibly an automatic close. CleanUpJob runs at the end in every
        /// case, even when there is no active job or the state is neither Completed nor Aborted.
        /// </summary>
        private void OnTransferCompleted(object sender, EventArgs e)
        {
            ITransferJob job = this._activeJob;

            if (job != null && (job.State == TransferState.Completed || job.State == TransferState.Aborted))
            {
                // A success or success with warnings: a parameter file that was downloaded is
                // saved, progress jumps to 100, and the button becomes Close.
                if (job.State == TransferState.Completed && (job.Result == TransferResult.Success || job.Result == TransferResult.SuccessWithWarnings))
                {
                    this.Result = job.Result;

                    if (this._direction == TransferDirection.Download && this._file != null)
                    {
                        this._file.Save();
                    }

                    this.ResultText = job.Result == TransferResult.SuccessWithWarnings ? SR.AllCompletedWithSomeWarnings : SR.Completed;
                    this.ButtonAction = DialogButtonAction.Close;

                    this.Progress = 100;
                    this.IsProgressIndeterminate = false;
                    if (job.Result == TransferResult.SuccessWithWarnings)
                    {
                        this.ResultSummaryText = SR.TransferCompletedWithWarnings;
                    }

                    // Only in interactive download mode, and only when the matching settings are
                    // on, the device is saved and then reset. A failed save or reset is only
                    // logged and does not change the reported result.
                    if (this._optionalSaveResetAfterTransfer)
                    {
                        if (this.SaveAfterDownload && !this._device.SaveToValueProvider(true))
                        {
                            SimpleTransferDialog.Logger.Warn("Failed to Save after Download");
                        }

                        if (this.ResetAfterDownload && !this._device.Reset())
                        {
                            SimpleTransferDialog.Logger.Warn("Failed to Reset after Download");
                        }
                    }
                }
                else if (job.State == TransferState.Aborted)
                {
                    // An aborted job is reported as cancelled. For uploads the summary depends on
                    // whether parameters or a file were written; for downloads only parameter
                    // transfers get a summary, and other downloads keep the empty summary that
                    // QueueJob set.
                    this.Result = TransferResult.Cancelled;
                    this.ResultText = SR.Cancelled;
                    if (this._direction == TransferDirection.Upload)
                    {
                        this.ResultSummaryText = this._type == TransferType.Parameter ?
                                                     SR.ParTransferInconsistentState : SR.FileTransferCancelled;
                    }
                    else if (this._type == TransferType.Parameter)
                    {
                        this.ResultSummaryText = SR.CancelledUploadNoChange;
                    }

                    this.ButtonAction = DialogButtonAction.Close;
                }
                else
                {
                    // Any other completed result offers Retry. Indeterminate progress is reset to
                    // a determinate 0 so the bar does not keep animating after the failure.
                    this.ButtonAction = DialogButtonAction.Retry;
                    this.ResultText = SR.TransferFailed;
                    this.Result = job.Result;

                    if (this.IsProgressIndeterminate)
                    {
                        this.IsProgressIndeterminate = false;
                        this.Progress = 0;
                    }

                    if (job.Result == TransferResult.Error)
                    {
                        // Errors are mapped by status code. An invalid status on a download of a
                        // protected file gets its own message; any status not listed gets one of
                        // two timeout texts, picked by direction and by whether any progress was
                        // recorded.
                        switch (job.StatusCode)
                        {
                            case ValueStatus.Invalid:
                                {
                                    bool protectedFile = false;
                                    if (job is IFileTransferJob
                                        && (((IFileTransferJob)job).FileStatus == FileStatus.FileProtected)
                                        && this._direction == TransferDirection.Download)
                                    {
                                        protectedFile = true;
                                    }

                                    this.ResultSummaryText = protectedFile ? "The file is protected and can not be uploaded" : SR.TransferFailedDueToInvalidFileState;
                                }

                                break;
                            case ValueStatus.AccessDenied:
                                this.ResultSummaryText = SR.TransferFailedDueToAccessDenied;
                                break;
                            default:
                                this.ResultSummaryText = this._direction == TransferDirection.Download ||
                                    this._progress == 0 ? SR.TransferFailedDueToTimeout : SR.TransferFailedDueToTimeoutDownload;
                                break;
                        }
                    }
                    else if (job.Result == TransferResult.Cancelled)
                    {
                        this.ResultSummaryText = SR.TransferFailedDueToCancellation;
                    }
                }

                // The results are published and TransferComplete is raised before the close
                // decision, so handlers see the final state while the dialog is still open.
                this.Results = job.TransferResultList;

                this.TransferComplete?.Invoke(this, new TransferCompleteArgs(job));

                // Looks for any slot whose device family value equals 500; a match stops the
                // OnSuccess option from closing the dialog.
                var slot = this._device.Slots.FirstOrDefault(x => x.Device?.Classifier?.Family.Value == 500);

                // Always closes whatever the outcome. OnSuccess closes only on a plain Success,
                // not on success with warnings, and only when no such slot was found. Any other
                // option leaves the dialog open for the user.
                if (this._closeOption == CloseDialogOptions.Always || (this._closeOption == CloseDialogOptions.OnSuccess && this.Result == TransferResult.Success && slot == null))
                {
                    try
                    {
                        // Setting DialogResult closes the window, but WPF throws if the window was
                        // not shown with ShowDialog; that exception is logged instead of leaving
                        // the event handler.
                        this.DialogResult = true;
                    }
                    catch (Exception ex)
                    {
                        SimpleTransferDialog.Logger.Warn(ex, "SimpleTransferDialog threw exception on closing");
                    }
                }
            }

            this.CleanUpJob();
        }

        /// <summary>
        /// Called when the active job's progress changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnTransferJobProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // The first event decides the mode: a progress of -1 means indeterminate. Later, any
            // value of 0 or more switches to determinate, but a determinate bar never goes back.
            // Example: events -1, -1, 40 show the bytes-transferred text twice and then "40%" with
            // Progress at 40.
            if (!this._hadFirstProgressUpdate)
            {
                this._hadFirstProgressUpdate = true;
                this.IsProgressIndeterminate = e.Progress == -1;
            }
            else if (this.IsProgressIndeterminate && e.Progress >= 0)
            {
                this.IsProgressIndeterminate = false;
            }

            if (e.ProgressState != TransferProgressState.FinishedSuccessfully)
            {
                if (this.IsProgressIndeterminate)
                {
                    this.ProgressText = String.Format(SR.BytesTransferred, e.BytesTransferred);
                }
                else
                {
                    this.ProgressText = e.Progress + "%";
                    this.Progress = e.Progress;
                }
            }
            else
            {
                // A successful finish forces a full, determinate bar with no text, whatever
                // progress value the event carries.
                this.Progress = 100;
                this.IsProgressIndeterminate = false;
                this.ProgressText = string.Empty;
            }

            this.RemainingTime = e.EstimatedRemainingTime;
            // RemainingTime is an auto-property without notification, so the change is raised
            // here.
            this.RaisePropertyChanged(nameof(this.RemainingTime));

            this.ProgressState = e.ProgressState;
        }

        /// <summary>
        /// Called when the current active transfer job changes (for compound jobs).
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnActiveJobChanged(object sender, EventArgs e)
        {
            // This handler is attached only when the active job is a compound job, so the cast
            // holds. The sub-job title is shown, and the progress mode is decided again from the
            // sub-job's first progress event.
            ITransferJob job = ((ICompoundTransferJob)this._activeJob).ActiveJob;
            this.CurrentJobTitle = job != null ? job.Title : string.Empty;

            this._hadFirstProgressUpdate = false;
        }

        #endregion

        private void ShowDialogAndStart()
        {
            // Reassigns the owner right before showing the window; unlike the constructor, this is
            // not wrapped in a try block.
            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;

            // Modal: the caller's entry method stays blocked here until the window closes.
            this.ShowDialog();
        }

        /// <summary>
        /// Starts the job after the window has rendered. With Background priority the start runs
        /// only after pending rendering and input work, so the dialog is visible before the
        /// transfer begins.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            if (this._autoStart)
            {
                // Start the transfer after we're all ready
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.CreateAndStartJob));
            }
        }

        /// <summary>
        /// Cleans up a transfer job.
        /// </summary>
        /// <param name="clearResults">
        ///   <c>true</c> to also clear the results, result texts and current job title; otherwise <c>false</c>.
        /// </param>
        private void CleanUpJob(bool clearResults = false)
        {
            ITransferJob job = this._activeJob;

            if (job != null)
            {
                job.StateChanged -= this.OnTransferStateChanged;
                job.ProgressChanged -= this.OnTransferJobProgressChanged;
                job.TransferCompleted -= this.OnTransferCompleted;

                if (job is ICompoundTransferJob)
                {
                    ((ICompoundTransferJob)job).ActiveJobChanged -= this.OnActiveJobChanged;
                }

                this._activeJob = null;
            }

            if (clearResults)
            {
                this.Results = null;
                this.ResultText = string.Empty;
                this.ResultSummaryText = string.Empty;
                this.CurrentJobTitle = string.Empty;
            }
        }

        /// <summary>
        /// Returns null when the device does not provide connection settings, in which case nothing
        /// is queued. Before the job is built, the file's comms address is set from the device's
        /// settings.
        /// </summary>
        private ITransferJob CreateParameterJob()
        {
            this.UserCancelled = false;

            this.ResultText = string.Empty;
            ITransferJob job = null;

            if (this._device is IConnectionSettingsProvider)
            {
                var settings = ((IConnectionSettingsProvider)this._device).Settings;
                this._file.CommsAddress = settings.Address;

                ParameterTransferOptions options = ParameterTransferOptions.Default;
                // The modifier keys are read when the job is built: holding Alt keeps intermediate
                // files, and holding Control switches to individual parameter transfer. Both can
                // apply at once.
                ModifierKeys keyState = Keyboard.Modifiers;

                if ((keyState & ModifierKeys.Alt) != 0)
                {
                    options.KeepIntermediateFiles = true;
                }

                if ((keyState & ModifierKeys.Control) != 0)
                {
                    options.Method = ParameterTransferMethod.Individual;
                }

                switch (this._direction)
                {
                    case TransferDirection.Upload:
                        job = this._jobFactory.CreateWriteParameterFileJob(this._device, this._file, options);
                        break;

                    case TransferDirection.Download:
                        job = this._jobFactory.CreateReadParameterFileJob(this._device, this._file, options);
                        break;
                }
            }

            return job;
        }

        private ITransferJob CreateUserProgramJob()
        {
            this.UserCancelled = false;

            IFileTransferJob job = null;

            if (this._type == TransferType.UserProgram || this._type == TransferType.Ezquickstart)
            {
                // Devices matched by Products.IsOneOf with 0 that also report an ARM processor use
                // the V2 user program path on the device; all others use the standard path.
                string path = Products.IsOneOf(this._device.Classifier, 0) && this._device.IsARMProcessor()
                    ? DeviceFilePaths.UserProgramFileV2
                    : DeviceFilePaths.UserProgramFile;

                switch (this._direction)
                {
                    case TransferDirection.Upload:
                        // Upload copies the local _path to the device path; download copies the
                        // device path to the local _path.
                        job = this._jobFactory.CreateWriteFileJob(this._device, this._path, path, FileTransferOptions.Default);
                        break;

                    case TransferDirection.Download:
                        job = this._jobFactory.CreateReadFileJob(this._device, path, this._path, FileTransferOptions.Default);
                        break;
                }
            }

            return job;
        }

        private ITransferJob CreateWebpagesJob()
        {
            this.UserCancelled = false;

            // Always writes the local _path to the fixed webpages path on the device, whatever the
            // direction. It uses newly constructed options instead of FileTransferOptions.Default.
            return this._jobFactory.CreateWriteFileJob(this._device, this._path, WebpagesTargetString, new FileTransferOptions());
        }

        /// <summary>
        /// Makes the job both the requested and the active job and resets the progress and result
        /// display. It switches the button to Cancel, attaches the event handlers and then submits
        /// the job.
        /// </summary>
        private void QueueJob(ITransferJob job)
        {
            Requires.NotNull(job, "job");

            this._requestedJob = job;
            this._activeJob = job;
            this.ResultSummaryText = "";
            this.Results = null;

            this.ProgressText = string.Empty;
            this.Progress = 0;
            this.ProgressState = TransferProgressState.NotStarted;
            this._hadFirstProgressUpdate = false;

            this.DownloadOptionsGrid.Visibility = Visibility.Collapsed;

            this.ButtonAction = DialogButtonAction.Cancel;
            this.RaisePropertyChanged("DialogTitle");
            this.RaisePropertyChanged("ActiveJob");
            // The requery re-evaluates DoCanAction now that an active job exists, so Cancel can be
            // enabled at once.
            CommandManager.InvalidateRequerySuggested();

            // Handlers are attached before AddJob, so events raised as soon as the manager starts
            // the job still reach this dialog.
            this._activeJob.StateChanged += this.OnTransferStateChanged;
            this._activeJob.ProgressChanged += this.OnTransferJobProgressChanged;
            this._activeJob.TransferCompleted += this.OnTransferCompleted;

            if (this._activeJob is ICompoundTransferJob)
            {
                ((ICompoundTransferJob)this._activeJob).ActiveJobChanged += this.OnActiveJobChanged;
            }

            this._transferManager.AddJob(this._activeJob);
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised on the calling thread; no dispatcher marshalling is done here.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
