namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Reason code view closing.
    /// Used by Workspace Manager to determine connection state.
    /// </summary>
    public enum ViewClosingReason
    {
        /// <summary>
        /// Zero is NotSpecified, so a default value reads as no reason given. The values are
        /// numbered, so keep them if values are stored or compared.
        /// </summary>
        NotSpecified = 0,
        UserRequested = 1,
        ViewNoLongerApplicable = 2,
        AppClosing = 3,
        ActivitySwitching = 4,
        DriveReloading = 5,
        FirmwareTransfer = 6,
        ModuleRemoved = 7,
        DriveDetachedReload = 8,
        CommunicationsSettingsChanged = 9,
        ApplicationUpdate = 10
    }
}
