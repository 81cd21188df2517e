namespace FenveZa.Devices
{
    /// <summary>
    /// How far a device has got in being configured from its value provider.
    /// </summary>
    public enum ConfigurationState
    {
        Undefined,
        Offline,
        Configuring,
        MenuConfigurationNeeded,
        ContentConfiguration,
        Busy,
        Configured,
        Complete,
        EepromResetRequired,
        CommsLost,
        CommunicationsError,
        ConfigurationErrors,
        Failed,
        Error,
        OfflineUnknown,
        // The device is being identified from its value provider (database client).
        Identify,
        // The name the database client (FenveZa.DatabaseClient) uses.
        x3ConfigDone = Complete
        ,
        // States device support (FenveZa.DeviceSupport) gives a device: built from the database
        // only (model mode), set up offline through a parameter file, and edited as a project.
        ModelMode = 17,
        DriveConfiguringOffline = 18,
        Authoring = 19,
        // The name 090's reference guide view uses for a device whose configuration is in place.
        Present = Configured,
        // The name the transfer commands (FenveZa.Services.TransferManager.UI) use for a connected drive found for an
        // offline one and read from its connection, which the reset and save commands and the device manager read as
        // Configured.
        DriveStateQueried = Configured,
        // The device data is being loaded from the database (the block diagrams view, 087, re-reads the drive mode after it).
        DatabaseLoad = 20,
        // The name 065's parameter picker waits for before it reads a device's menus.
        AccessOk = Complete,
        // Names the extensions' connect device (FenveZa.Connect.Extensions.Impl) maps to its connection state:
        // a configured device, and one still being configured after going online.
        Ok = Configured,
        AwaitingOnlineRefresh = Configuring,
        // The name the transfer manager's reset job (FenveZa.Services.Transfer.TransferManager) uses for a running device.
        Operational = Complete,
        // The name the safety view host (FenveZa.Virgo.UI.Views.Common.DriveViewHost) shows its comms failure overlay on.
        TimedOut = CommsLost,
        // Names the drive online activator and tree item (FenveZa.Virgo.Project.Drives) use.
        FailedIdentification = Failed,
        CommsError = CommunicationsError,
        // The name the scope's device helpers (FenveZa.Setup.Controls.Scope) use for a device without communications.
        NoComms = CommsLost,
        // The scope's tuning tabs (FenveZa.Setup.Controls.Scope) rebuild their models when the device's configuration model has been updated.
        ConfigModelUpdated = 21,
        // The name the drive setup workspace's scope tool (FenveZa.Setup.Workspaces.DriveSetup) uses for a device whose
        // connection is lost.
        Disconnected = CommsLost,
        // The motor setup view (072) notes a drive being reconfigured (its mode changing).
        Updating = Configuring,
        // States a drive passes through while going online that the safety manager (FenveZa.Virgo.Views.Options.SafetyViews)
        // follows: being reset, having its values uploaded, having its database upgraded (values chosen).
        Resetting = 22,
        Uploading = 23,
        Upgrading = 24
    }
}
