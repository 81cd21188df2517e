using System;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Whether the project device and the live device agree (see ConnectDeviceImpl's rule).
    /// </summary>
    public enum ConnectionState
    {
        Unknown,
        Disconnected,
        Online,
        InConsistent,
    }

    /// <summary>
    /// Folders <see cref="IConnectDevice.GetDirectoryPath"/> reports.
    /// </summary>
    public enum SpecialDirectory
    {
        DeviceDirectory,
        ProjectDirectory,
        ParameterFiileDirectory,
        MacroFileDirectory,
        DriveCustomListDirectory,
        // The name the AOI guided setup (145) uses for the macro file folder.
        LocalMacroFiles = MacroFileDirectory
    }

    /// <summary>
    /// Ends of a copy: the project device or the physical device.
    /// </summary>
    public enum CopySource
    {
        Project,
        Device,
    }

    [Flags]
    public enum CopyItems
    {
        Parameters = 1,
    }

    public enum CopyResult
    {
        Ok,
        Failure,
    }

    /// <summary>
    /// Outcome of <see cref="IConnectDevice.Copy"/>.
    /// </summary>
    public class CopyResults
    {
        public CopyResult Result { get; set; }

        public bool Ok => Result == CopyResult.Ok;
    }

    /// <summary>
    /// What to do when the live device differs from the project device on going online. The
    /// numbers are those of the project activity's MismatchBehaviour it is handed on as
    /// (PromptUser = 0, DontGoOnline = 4).
    /// </summary>
    public enum OnlineMismatchAction
    {
        WarnUser = 0,
        Abort = 4,
    }

    /// <summary>
    /// How a device goes offline; handed on to the online manager.
    /// </summary>
    public enum OfflineAction
    {
        MarkAsUnavailableIfVersionChanged,
        Disconnect,
        Restoring,
        GoToLocalScreen,
        DisableBroadcasting,
        Offline_Preserve,
        RemainOffline,
        ClearFile,
    }

    /// <summary>
    /// Outcome of loading a parameter file into a device. Success .. UserCancelled have the
    /// numbers of the parameter file service's ParameterFileLoadResult (Ok = Success).
    /// </summary>
    public enum LoadParametersFromFileResult
    {
        Success,
        FileNotFound,
        FileInvalid,
        DeviceMismatch,
        SlotMismatch,
        Timeout,
        GeneralFail,
        UserCancelled,
        /// <summary>The load could not be attempted (no parameter file service).</summary>
        ExceptionError,
    }

    /// <summary>
    /// Load options, passed on as the parameter file service's flags of the same numbers.
    /// </summary>
    [Flags]
    public enum ParameterFileLoadOptions
    {
        /// <summary>No prompts and no result dialogs (0): the calling setup tool reports the result.</summary>
        SetupToolsSettings = 0,
        /// <summary>No prompts and no result dialogs (0): the caller reports the result.</summary>
        LoadSettings = 0,
    }

    /// <summary>
    /// Drive status word value.
    /// </summary>
    public enum DriveStatus
    {
    }

    [Flags]
    public enum DriveAlarms
    {
        None = 0,
    }
}
