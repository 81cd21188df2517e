namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Where the host lists an extension view (anything not listed under Diagnostics or
    /// Monitoring goes under Setup Tools).
    /// </summary>
    public enum ConnectViewCategory
    {
        SetupTools,
        Diagnostics,
        Monitoring,
        Tools,
        Feedback,
        Setup,
        ConnectTool,
        Drive,
        CommissioningCategory,
        Guided,
        None,
        Other,
    }

    /// <summary>
    /// The header the host shows above an extension view; NoHeader shows none.
    /// </summary>
    public enum ViewHeaderStyle
    {
        Standard,
        NoHeader,
        Default,
        Mini,
        ErrorDisplay,
        PrimaryBlueSubtitle,
        Visible,
        Filmstrip,
        AoiHeader,
        ViewDefault,
        Wizard,
        BorderlessLight,
    }

    /// <summary>
    /// What data an extension view works on.
    /// </summary>
    public enum ViewDataMode
    {
        Standard,
        RequiresDeviceId,
        Offline,
        OnlineOffline,
        Device,
        Data,
        DeviceIndependent,
        LiveOnly,
        Persisted,
        UseParametersCollection,
        RequiresOnlineDevice,
    }

    /// <summary>
    /// Why a view is being closed (numbers as the host's view closing reasons).
    /// </summary>
    public enum ViewClosingReason
    {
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
        ApplicationUpdate = 10,
    }
}
