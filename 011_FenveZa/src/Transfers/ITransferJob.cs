using System;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Different types of transfer jobs (e.g. file transfer, parameter transfer, etc)
    /// </summary>
    public enum TransferType
    {
        /// <summary>
        /// Parameters are transferred
        /// </summary>
        ParameterTransfer,
        /// <summary>
        /// PLC program is transferred
        /// </summary>
        ProgramTransfer,
        /// <summary>
        /// File transfer operation
        /// </summary>
        FileTransfer,
        /// <summary>
        /// Firmware transfer
        /// </summary>
        FirmwareTransfer,
        /// <summary>
        /// Webpages transfer
        /// </summary>
        WebpagesDeployment,
        /// <summary>
        /// Boot application deployment
        /// </summary>
        UserBootApplication,
        /// <summary>
        /// Finalise job
        /// </summary>
        Finalisation,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Parameters = ParameterTransfer,
        ParameterUpload = ParameterTransfer,
        Single = ParameterTransfer,
        CustomMenuDownload = FileTransfer,
        Merge = 8,
        // Names the simple transfer dialog and file opener (FenveZa.Services.TransferManager.UI) use.
        Parameter = ParameterTransfer,
        File = FileTransfer,
        UserProgram = ProgramTransfer,
        BootApp = UserBootApplication,
        WebpagesImage = WebpagesDeployment,
        GarsmBin = WebpagesDeployment,
        FPGAFirmware = FirmwareTransfer,
        Ezquickstart = Finalisation + 1,
        // The file-to-drive command (FenveZa.Services.TransferManager.UI) picks a parameter file with it.
        FileToPhysicalDevice = ParameterTransfer
    }

    /// <summary>
    /// Direction as seen from the device: ToDevice writes, FromDevice reads.
    /// </summary>
    public enum TransferDirection
    {
        /// <summary>
        /// Transfer to drive (or write data)
        /// </summary>
        ToDevice,
        /// <summary>
        /// Transfer from drive (or read data)
        /// </summary>
        FromDevice,
        // Names the extensions' file transfer (FenveZa.Connect.Extensions.Impl) uses: a read to the PC, a write from it.
        ToPC = FromDevice,
        FromPC = ToDevice,
        // The name the UniM parameter file diagnostics (120) use for a read into a parameter file.
        FromConnectionToParameterFile = FromDevice,
        // Upload and Download as the simple transfer dialog (FenveZa.Services.TransferManager.UI) and most of their
        // readers take them: an upload writes a file from the PC to the device, a download reads the device into a file.
        Upload = ToDevice,
        Download = FromDevice,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        To = ToDevice,
        Receive = FromDevice,
        DriveToPc = FromDevice,
        DeviceToLocal = FromDevice,
        // The name the drive download command (FenveZa.Virgo.Project.Drives) uses.
        Write = ToDevice,
        // The name the file-to-drive command (FenveZa.Services.TransferManager.UI) uses.
        FileToPhysicalDevice = ToDevice,
        // Names the drive-to-file and upload-user-program commands (FenveZa.Services.TransferManager.UI) use.
        PhysicalDeviceToFile = FromDevice,
        GetFromDrive = FromDevice
    }


    /// <summary>
    /// Current state of a transfer job
    /// </summary>
    public enum TransferState
    {
        /// <summary>
        /// Unknown, not set
        /// </summary>
        Unknown, 
        /// <summary>
        /// Waiting to be started (or resumed)
        /// </summary>
        Pending,
        /// <summary>
        /// Active and making progress
        /// </summary>
        Active,
        /// <summary>
        /// Finished
        /// </summary>
        Completed,
        /// <summary>
        /// Job was cancelled and is clearing up
        /// </summary>
        Cancelling,
        /// <summary>
        /// Job has been cancelled and clean-up is complete
        /// </summary>
        Cancelled,
        /// <summary>
        /// Job is now disabled
        /// </summary>
        Disabled,
        /// <summary>
        /// Job is being previewed
        /// </summary>
        Previewing,
        /// <summary>
        /// Job was skipped
        /// </summary>
        Skipped,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses for a job waiting to run,
        // running, and done.
        Ready = Pending,
        Queued = Pending,
        NotStarted = Pending,
        Idle = Pending,
        AwaitingStart = Pending,
        Stopped = Pending,
        Running = Active,
        InProgress = Active,
        Complete = Completed,
        Finished = Completed,
        Aborted = Cancelled,
        // A running compound job that finishes its current step and then stops (as a cancelled one does), a job made and
        // not yet run, and a job that could not start (it ends with a failed result), among the nine states above.
        FinishRunning = Cancelling,
        Initialising = Pending,
        Failed = Completed,
        // Names the advanced transfer dialog (FenveZa.Services.TransferManager.UI) uses: a previewed job ready to run, a
        // run being cancelled, a job previewing, a job done, and a run with nothing selected.
        ReadyForTransfer = Pending,
        CancellationInProgress = Cancelling,
        Validating = Previewing,
        Transferred = Completed,
        NothingToTransfer = 12
    }

    /// <summary>
    /// The result of the job after completion
    /// </summary>
    public enum TransferResult
    {
        /// <summary>
        /// Not yet performed
        /// </summary>
        None,
        /// <summary>
        /// Completed successfully
        /// </summary>
        Completed,
        /// <summary>
        /// Completed but there were errors in some sub-task
        /// </summary>
        CompletedWithWarnings,
        /// <summary>
        /// Failed to complete
        /// </summary>
        Failed,
        /// <summary>
        /// Cancelled by user after being active
        /// </summary>
        Cancelled,

        // The name the scope upload (FenveZa.Virgo.UI.Views.Scope) uses.
        Aborted = Cancelled,
        // The name the UniM parameter file diagnostics (120) use.
        Success = Completed,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Failure = Failed,
        Fail = Failed,
        HardwareFailure = Failed,
        Warning = CompletedWithWarnings,
        Warnings = CompletedWithWarnings,
        Succeeded = Completed,
        Unknown = None,
        Pending = None,
        // The result of a job the user declined or cancelled mid-file: its outcome on the device is not known.
        Uncertain = 5,
        // Names the drive upload command and online resolver (FenveZa.Virgo.Project.Drives) use.
        Received = Completed,
        Cancel = Cancelled,
        // Names the simple transfer dialog (FenveZa.Services.TransferManager.UI) uses.
        SuccessWithWarnings = CompletedWithWarnings,
        Error = Failed,
        // The drive setup view's comms (FenveZa.Connect.Views.Drive.General.DriveSetup) take a transfer that avoided its prompt as done.
        PromptAvoided = 6,
        // The name the upload-user-program command (FenveZa.Services.TransferManager.UI) uses.
        TransferCanceledByUser = Cancelled
    }

    /// <summary>
    /// Method to control how parameters are transferred
    /// </summary>
    public enum ParameterTransferMethod
    {
        /// <summary>
        /// Let the system decide based on information available
        /// </summary>
        Default,
        /// <summary>
        /// Use the optimised method (probably defined by group if set, otherwise defined by parameter memory type like before controller)
        /// </summary>
        Optimised,
        /// <summary>
        /// Group parameters (or sets of parameters) into consecutive blocks of memory based on special criteria (e.g. a group of parameters that are part of a user menu)
        /// </summary>
        ParameterBlocks,
        /// <summary>
        /// Send/receive each parameter separately
        /// </summary>
        SingleParameters,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Auto = Default,
        Preferred = Default,
        BinaryFileOnly = 4,
        // The name the simple transfer dialog (FenveZa.Services.TransferManager.UI) uses.
        Individual = SingleParameters
    }

    /// <summary>
    /// Status from last performed transfer
    /// </summary>
    public enum PreviewResult
    {
        /// <summary>
        /// No results
        /// </summary>
        NoPreview = 0,
        /// <summary>
        /// Success
        /// </summary>
        Ok,
        /// <summary>
        /// No comms with the drive with that node
        /// </summary>
        NoComms,
        /// <summary>
        /// Derivative doesn't match
        /// </summary>
        DriveDerivativeMismatch,
        /// <summary>
        /// No parameter file given
        /// </summary>
        NoParameterFile,
        /// <summary>
        /// Parameter file is invalid
        /// </summary>
        InvalidParameterFile,
        /// <summary>
        /// Drive is active
        /// </summary>
        DriveActive,
        /// <summary>
        /// Other error
        /// </summary>
        Error,
        /// <summary>
        /// Operation was cancelled
        /// </summary>
        Cancelled,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Applied = Ok,
        NotApplied = NoPreview,
        TransferFileNotSet = NoParameterFile,
        DriveDataCorrupt = InvalidParameterFile,
        ProductDifferent = DriveDerivativeMismatch,
        DriveMustBeDisabled = DriveActive,
        DriveNotInHostMode = 9,
        // Names the advanced transfer dialog (FenveZa.Services.TransferManager.UI) uses.
        Unknown = NoPreview,
        NoParameterDataSource = NoParameterFile,
        ParameterProblems = InvalidParameterFile
    }

    /// <summary>
    /// What options control how to transfer a parameter file to/from a device
    /// </summary>
    public enum ParameterFileType
    {
        /// <summary>
        /// Automatically work out the file type
        /// </summary>
        AutoDetect,
        /// <summary>
        /// Full file (including kernel, language and comms parameters)
        /// </summary>
        Full,
        /// <summary>
        /// Macro file (customisations in a given language)
        /// </summary>
        Macro,
        /// <summary>
        /// Full file but filters the values to just the ones that differ from the defaults
        /// </summary>
        DifferenceFromDefault,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Automatic = AutoDetect,
        MacroParameters = Macro,
        DifferenceFromDefaults = DifferenceFromDefault,
        WholeDifferences,
        DriveTool,
        UsbFlash
    }

    /// <summary>
    /// Status for group assignment
    /// </summary>
    public enum TransferManagerState
    {
        /// <summary>
        /// Not yet populated on given target
        /// </summary>
        Stopped = 0,
        /// <summary>
        /// Not transferring status or being looked at
        /// </summary>
        Inactive,
        /// <summary>
        /// Active
        /// </summary>
        Processing,
        /// <summary>
        /// Paused for some reason, e.g. transferring groups but when the target was
        /// reset without a kick, we stop transferring groups but resume the current group.
        /// </summary>
        Paused,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Idle = Inactive,
        Running = Processing
    }

    /// <summary>
    /// Advanced transfer options given to transfer job on construction
    /// </summary>
    [Flags]
    public enum PostDownloadAction
    {
        /// <summary>
        /// Don't do anything more afterwards. Parameters are untouched.
        /// </summary>
        None = 0,
        /// <summary>
        /// Set parameters on drive under general classification
        /// </summary>
        ResetDrive = 0x01,
        /// <summary>
        /// Set parameters on drive option module under general classification
        /// </summary>
        ResetOptions = 0x02,
        /// <summary>
        /// Resets the drive and saves drive parameters to store; the options are not reset.
        /// </summary>
        SaveAndResetDrive = 0x1+0x4,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        ResetAfterDownload = ResetDrive,
        ResetFieldbusses = ResetOptions,
        SaveDrive = 0x4
    }

    /// <summary>
    /// Interface required by transfer jobs for them to be added successfully to the transfer manager
    /// </summary>
    public interface ITransferJob
    {
        /// <summary>
        /// Title, image and category are settable display metadata.
        /// </summary>
        string Title { get; set; }
        Uri ImageSource { get; set; }
        string Category { get; set; }
        TransferType Type { get; set; }
        TransferDirection Direction { get; }
        IDevice Device { get; }
        /// <summary>
        /// Settable, so the size can be filled in once it is known.
        /// </summary>
        long Size { get; set; }
        TimeSpan TimeTaken { get; }

        /// <summary>
        /// Identifies the job within a manager, used by GetJobByQueueId.
        /// </summary>
        int QueueId { get; set; }
        /// <summary>
        /// Null when the job is not part of a compound job.
        /// </summary>
        ICompoundTransferJob Parent { get; set; }

        /// <summary>
        /// Preview reports its outcome later through PreviewCompleted; the bool is returned
        /// straight away.
        /// </summary>
        bool Preview();
        /// <summary>
        /// Returns a bool when called; progress and the result arrive through StateChanged,
        /// ProgressChanged and TransferCompleted.
        /// </summary>
        bool Start();
        bool Cancel();
        /// <summary>
        /// Reset returns the job to a state where it can be run again.
        /// </summary>
        void Reset();

        /// <summary>
        /// True if the transfer job is enabled (should be transferred), false if it has
        /// been disabled.
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>
        /// True if the transfer job can run in the background (not immediately
        /// tying up UI interaction - think "the transfer document window is open"
        /// or "the transfer progress dialog is open", indicating the user is waiting -
        /// versus "the transfer doc is closed and the parameter file is in the
        /// background tool window")
        /// </summary>
        bool StartInBackground { get; }
        /// <summary>
        /// True if the transfer job can be set to go to the background (and therefore
        /// hide the progress dialog for this individual task)
        /// </summary>
        bool CanGoToBackground { get; }
        /// <summary>
        /// When false, callers should not offer cancellation.
        /// </summary>
        bool CanCancel { get; }

        /// <summary>
        /// State tracks progress (Pending, Active, Cancelling and so on); Result holds the outcome
        /// once finished.
        /// </summary>
        TransferState State { get; }
        TransferResult Result { get; }
        /// <summary>
        /// Uses the ValueStatus codes: negative means failure and zero or above means success.
        /// </summary>
        ValueStatus StatusCode { get; }
        TransferResultItemList TransferResultList { get; }

        event EventHandler StateChanged;
        event EventHandler TransferCompleted;
        event EventHandler<Connection.TransferProgressEventArgs> ProgressChanged;
        event EventHandler<TransferPreviewEventArgs> PreviewCompleted;
    }
}
