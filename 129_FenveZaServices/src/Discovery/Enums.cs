namespace FenveZa.Services.Discovery
{

    /// <summary>
    /// The available Discovery Options
    /// </summary>
    [System.Flags]
    public enum DiscoveryOptions
    {
        /// <summary>
        /// Runs a full Discovery
        /// </summary>
        Default = 0,
        /// <summary>
        /// Does not run a full discovery - just Refreshing the Last known discovery devices.
        /// </summary>
        UseLastResults = 1,

        /// <summary>
        /// Information only if UseLastResults set.
        /// </summary>
        KeepLastDevicesEvenIfNotFound = 2,

    }


    /// <summary>
    /// Available discovery monitoring options
    /// </summary>
    [System.Flags]
    public enum DeviceMonitoringOptions
    {
        /// <summary>
        /// Does not monitor the device.
        /// </summary>
        NoMonitor = 0,
        /// <summary>
        /// Monitor the presence of the device
        /// </summary>
        MonitorDevicePresence = 1,
        /// <summary>
        /// Monitors the device name
        /// </summary>
        MonitorDeviceName = 2 + MonitorDevicePresence,
        /// <summary>
        /// Monitors the device status
        /// </summary>
        MonitorDeviceStatus = 4 + MonitorDevicePresence,
        /// <summary>
        /// Fetch the device status at the start of monitoring.
        /// </summary>
        InitialReadStatus = 8,
        /// <summary>
        /// Mask to monitor the device Presence, Name and Status.
        /// </summary>
        MonitorAll = MonitorDevicePresence | MonitorDeviceName | MonitorDeviceStatus
    }

    /// <summary>
    /// A drive discovery warning discovered during the discovery service task.
    /// </summary>
    public enum DriveDiscoveryWarning
    {
        /// <summary>
        /// No warning
        /// </summary>
        None,

        /// <summary>
        /// The device was found while still waiting to get an address from DHCP.
        /// </summary>
        DeviceAquiringDhcp
    }

    /// <summary>
    /// The Status of a discovered drive.
    /// </summary>
    public enum DriveDiscoveryStatus
    {
        /// <summary>
        /// Manually added device
        /// </summary>
        ManuallyAdded,
        /// <summary>
        /// Favourite devices
        /// </summary>
        Favourite,
        /// <summary>
        /// A device discovered by a full discovery.
        /// </summary>
        Discovered,
        /// <summary>
        /// Undefined status - shouldn't occur
        /// </summary>
        Undefined,
        /// <summary>
        /// An indication that the device is unconfigured. Unconfigured devices can only be found during ethernet discovery.
        /// </summary>
        Unconfigured
    }

    /// <summary>
    /// The discovered device type
    /// </summary>
    public enum DriveType
    {
        /// <summary>
        /// Drive families that discovery can tell apart.
        /// </summary>
        GT8,

        Olympian
    }

    /// <summary>
    /// The Drive Monitoring Status. Duplicates the members of <see cref="FenveZa.Devices.DriveStatus"/>
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// Negative values are states set by the monitor rather than read from the drive.
        /// </summary>
        Unsupported = -3,
        NotMonitored = -2,
        NoComms = -1,
        Inhibited = 0,
        Ready,
        Stop,
        Scan,
        Run,
        SupplyLoss,
        Deceleration,
        DcInjection,
        Position,
        Trip,
        Active,
        Off,
        Hand,
        Auto,
        Heat,
        UnderVoltage          // Added for Swift, SK gives this error
    }

    /// <summary>
    /// UpdateOnly only sends the request. UpdateAndWait also waits for the drive to reinitialise.
    /// UpdateAndCheck also checks the drive afterwards.
    /// </summary>
    public enum AddressUpdateOptions
    {
        UpdateOnly = 0,
        UpdateAndWait = UpdateOnly + 1,
        UpdateAndCheck = UpdateOnly + 2
    }

    public enum AddressUpdateStatus
    {
        Idle = 0,
        Updating = Idle + 1,
        Waiting = Idle + 2,
        Checking = Idle + 3
    }

    public enum AddressUpdateResult
    {
        Ok = 0,
        RequestFailed = 1,
        TimedOut = 2
    }
}
