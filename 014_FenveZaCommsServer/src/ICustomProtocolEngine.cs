namespace FenveZa.CommsServer
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Connection;

    /// <summary>
    /// Interface to support custom protocols.
    /// </summary>
    public interface ICustomProtocolEngine
    {
        /// <summary>
        /// Name of protocol.
        /// </summary>
        string ProtocolName { get; }

        /// <summary>
        /// Unique identifier of the protocol.
        /// This is used in the creation of a CommsAddress structure.
        /// </summary>
        Guid ProtocolIdentifier { get; }

        /// <summary>
        /// Method that is used to start the protocol engine.
        /// </summary>
        /// <returns></returns>
        int Start();

        /// <summary>
        /// Method that is used to stop the protocol engine.
        /// </summary>
        void Stop();

        /// <summary>
        /// Method that is used to transmit an ECMP datagram via the protocol engine.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Data"></param>
        /// <param name="DataLength"></param>
        /// <param name="TimeoutMs"></param>
        /// <param name="responseCallback"></param>
        /// <returns></returns>
        int Transmit(CommsAddress Address, byte[] Data, int DataLength, int TimeoutMs, ResponseCallback responseCallback);

        /// <summary>
        /// Method that is used to explore the network, returning a collection of the nodes found along with their addresses.
        /// </summary>
        /// <param name="customArguments">Protocol-specific explorer arguments.</param>
        /// <returns></returns>
        IReadOnlyCollection<DiscoveredDrive> Explore(INetworkExplorerCustomArguments customArguments);

        /// <summary>
        /// Method that allows a set of comms settings to be converted into custom arguments to be passed to the explorer within an <see cref="ExplorerArguments"/> structure along with a supplied protocol and address.
        /// </summary>
        /// <param name="commsSettings"></param>
        /// <returns></returns>
        INetworkExplorerCustomArguments CreateNetworkArguments(object commsSettings);

        /// <summary>
        /// Method that allows a CommsAddress structure that has been created for this protocol to be validated.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        bool IsValidAddress(CommsAddress address);
    }
}
