using System;

namespace FenveZa.CommsServer.EventArguments
{
    /// <summary>
    /// EventArgs for the DiscoveryProtocolChanged event.
    /// </summary>
    public class DiscoveryProtocolChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The protocol currently being used for discovery.
        /// </summary>
        public Protocol.T_PROTOCOL CurrentDiscoveryProtocol { get; }

        /// <summary>
        /// Creates DiscoveryProtocolChangedEventArgs with the specified discovery protocol.
        /// </summary>
        /// <param name="currentDiscoveryProtocol">The protocol currently being used for discovery.</param>
        public DiscoveryProtocolChangedEventArgs(Protocol.T_PROTOCOL currentDiscoveryProtocol)
        {
            // The value is fixed at construction, so handlers see the protocol in use when the
            // event was raised.
            CurrentDiscoveryProtocol = currentDiscoveryProtocol;
        }
    }
}
