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
        DriveStateQueried,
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
        OfflineUnknown
    }
}
