/*
 * Defines the contract a device discovery service exposes and the event data it raises.
 * LookingForNode carries the protocol and address being probed, NodeDiscovered carries a
 * DiscoveredNode, and two more events mark a run starting and finishing.
 */
using System;
using System.Collections.Generic;
using FenveZa.Connection;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    public sealed class LookingForNodeEventArgs : EventArgs
    {

        public LookingForNodeEventArgs(Protocol protocol, CommsAddress address)
        {
            Protocol = protocol;
            Address = address;

            // A probe built with this constructor has no serial port or baud rate, so both stay
            // zero.
            ComPort = 0;
            BaudRate = 0;
        }

        public LookingForNodeEventArgs(Protocol protocol, CommsAddress address, int comPort, int baudRate)
        {
            Protocol = protocol;
            Address = address;
            ComPort = comPort;
            BaudRate = baudRate;
        }

        public Protocol Protocol { get; private set; }
        public CommsAddress Address { get; set; }
        public int BaudRate { get; set; }
        public int ComPort { get; private set; }

        public override string ToString()
        {
            // RTU lines show the port, baud rate and node address. Every other protocol shows only
            // the protocol and address.
            if (Protocol == Protocol.RTU)
            {
                return string.Format(FenveZa.Services.Devices.Strings.SR.RTUNodeAddress, ComPort, BaudRate, Address);
            }

            return string.Format(FenveZa.Services.Devices.Strings.SR.IPNodeAddress, Protocol, Address);
        }
    }

    public class NodeDiscoveredEventArgs : EventArgs
    {
        public DiscoveredNode Node { get; private set; }

        public NodeDiscoveredEventArgs(DiscoveredNode node)
        {
            Node = node;
        }
    }

    public interface IDeviceDiscoveryService : IDisposable
    {
        bool IsRunning { get; }
        int NumberOfFoundNodes { get; }
        DiscoveryServiceSettings Settings { get; set; }
        IEnumerable<DiscoveredNode> DiscoveredNodes { get; }
        /// <summary>
        /// Go is overloaded with and without a DiscoveryServiceSettings argument. Which settings
        /// the parameterless form uses is up to the implementation.
        /// </summary>
        void Go(DiscoveryServiceSettings settings);
        void Go();
        void Stop();
        event EventHandler<LookingForNodeEventArgs> LookingForNode;
        event EventHandler<NodeDiscoveredEventArgs> NodeDiscovered;
        event EventHandler DiscoveryStarted;
        event EventHandler DiscoveryFinished;
    }
}
