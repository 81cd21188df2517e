namespace FenveZa.CommsServer
{
    using FenveZa.Connection;

    /// <summary>
    /// Interface to define a communications user (that uses a communications channel to a drive/node).  This interface is
    /// designed so that modern communication users can be coupled with legacy applications that use the original blocking
    /// communications users.
    /// </summary>
    public interface ICommsUser
    {
        /// <summary>
        /// Maximum allowable datagram size (in bytes).
        /// </summary>
        /// <remarks>Value of zero implies that TXDatabuf will be queried for the appropriate value.</remarks>
        int MaxTransmitBufferSizeBytes { get; set; }

        /// <summary>
        /// Protocol supplied to the last call to Go.
        /// </summary>
        Protocol TheProtocol { get; }

        /// <summary>
        /// Tells this ICommsUser to start so that messages can be sent or received via the supplied <see cref="Protocol" />.
        /// </summary>
        T_STATUS Go(Protocol protocol);

        /// <summary>
        /// Tells this ICommsUser to stop such that no further messages can be sent or received.
        /// </summary>
        void Stop();

        /// <summary>
        /// Tells whether Go has started this user and Stop has not yet been called.
        /// </summary>
        bool IsActive { get; }
    }
}
