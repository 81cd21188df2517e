namespace FenveZa.Identification
{
    /// <summary>
    /// The result of identifying the device at an address.
    /// </summary>
    public enum IdentificationStatus
    {
        Success,
        Changed,
        Unchanged,
        Timeout,
        Abnormal,
        UnidentifiedOffline,
        /// <summary>Not identified yet, as for a device built from a file.</summary>
        NotIdentified,
        /// <summary>Identification has started and not finished.</summary>
        InProgress,
        /// <summary>The node answers, but not on a comms protocol this program supports.</summary>
        TargetCommsProtocolNotSupported,

        // Names the connection drivers (FenveZa.Services.Connections.ConnectionManager) switch on.
        Identified = Success,
        Match = Success,
        MismatchedNode = Changed,
        Mismatch = Changed,
        NotRequiredRequery = Unchanged,
        NoResponse = Timeout,
        MatchError = Abnormal,
        NotRequired = NotIdentified,
        VersionNotSupported = TargetCommsProtocolNotSupported,
        // Names the bus coupler deploy tool (075) switches on.
        IdentificationComplete = Success,
        IdentificationTimedOut = Timeout
    }
}
