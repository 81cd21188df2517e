namespace FenveZa.Connection
{
    /// <summary>
    /// The state of a connection, see IConnectionStatusInfo.
    /// </summary>
    public enum ConnectionStatus
    {
        Inactive,
        Active,
        Online,
        Offline,
        Busy,
        NoResponse,
        CommsLoss,
        MismatchedNode,
        MatchError,
        DeviceIdentifyFailed,
        Stopped,
        Terminated
    }
}
