namespace FenveZa.Connection
{
    /// <summary>
    /// The state of a connection, see IConnectionStatusInfo.
    /// </summary>
    public enum ConnectionStatus
    {
        Inactive,
        Online,
        Offline,
        Busy,
        NoResponse,
        CommsLoss,
        MismatchedNode,
        MatchError,
        DeviceIdentifyFailed,
        Stopped,
        Terminated,
        // Name the connection manager's proxy uses.
        Ended = Terminated,
        // Name the eCMP connection (FenveZa.Services.Connections.ConnectionManager) gives an up connection, which the
        // connection manager identifies.
        Active = Online,
        // Name the device database (FenveZa.Services.Database.MarvinDeviceData) and the tuning controls use for an up connection.
        Connected = Online,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Off = Inactive,
        Failed = DeviceIdentifyFailed,
        Error = CommsLoss,
        MessageTimeout = NoResponse,
        // Name the auto-tune control (FenveZa.Setup.Controls.Tuning) uses for a lost link the connection retries.
        ReConnecting = CommsLoss,
        // The name the drive online manager (FenveZa.Virgo.Project.Drives) uses.
        Lost = CommsLoss,
        // Name the test moves (FenveZa.Setup.Controls.Scope) use for a drive that stops answering.
        Timeout = NoResponse
    }
}
