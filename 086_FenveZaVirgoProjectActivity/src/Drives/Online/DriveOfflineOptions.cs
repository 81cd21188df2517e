using System;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// Default copies user-modified parameters without an NV save. Combining both flags gives 3.
    /// </summary>
    [Flags]
    public enum DriveOfflineOptions
    {
        None = 0,
        CopyUserModifiedParameters = 1 << 0,
        NVSave = 1 << 1,

        Default = CopyUserModifiedParameters,
        // Names callers use: SaveNonVolatile is the non-volatile save; SilentMode shows no dialogs;
        // DisableOutput disables the drive's output before it goes offline.
        SaveNonVolatile = NVSave,
        SilentMode = 1 << 2,
        DisableOutput = 1 << 3,
        // Names the drive commands and online manager (FenveZa.Virgo.Project.Drives) use: the offline copy takes the
        // online values first (the user's own go-offline), or, when comms timed out, the online drive's unsaved
        // changes are saved before it is detached.
        ResolveOfflineFirst = 1 << 4,
        SaveOnlineValuesBeforeGoingOffline = 1 << 5,
        PromptUser = ResolveOfflineFirst,
        DriveCommsTimeOutCondition = SaveOnlineValuesBeforeGoingOffline,
        // The name the safety view host (FenveZa.Virgo.UI.Views.Common.DriveViewHost) uses.
        Silent = SilentMode,
        // The name the drive setup view's comms (FenveZa.Connect.Views.Drive.General.DriveSetup) uses when it takes a drive offline.
        ShowData = 1 << 6
    }
}
