namespace FenveZa.Comms.Helpers
{
    /// <summary>
    /// These values set how far an address change goes: send the request only, also wait, or also
    /// check the result.
    /// </summary>
    public enum AddressUpdateOptions
    {
        UpdateOnly,
        UpdateAndWait,
        UpdateAndCheck,
        // The name the Ethernet dialog (FenveZa.Virgo.Project.Drives) uses.
        SetIPAddress = UpdateOnly,
    }

    /// <summary>
    /// Ok is zero, so a default value means success; every other value is a failure cause.
    /// </summary>
    public enum AddressUpdateResult
    {
        Ok = 0,
        RequestFailed,
        TimedOut,
        DhcpNotAcquired,
        // The name the Ethernet dialog (FenveZa.Virgo.Project.Drives) uses.
        Success = Ok,
    }

    /// <summary>
    /// These states run in order through an address update; Idle is zero and means no update is in
    /// progress.
    /// </summary>
    public enum AddressUpdateStatus
    {
        Idle,
        Updating,
        Waiting,
        Checking,
        WaitingDhcpAcquire,
    }
}
