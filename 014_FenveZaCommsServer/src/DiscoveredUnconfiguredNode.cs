using FenveZa.Connection;
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Represents a node that has been discovered over the network, that is not yet configured on
    /// this machine.
    /// 
    /// Ethernet-only.  Cannot be created by this assembly - it's CommsSvr-specific. See <see cref="INode"/> for more info.
    /// </summary>
    public class DiscoveredUnconfiguredNode : IUnconfiguredNode
    {
        #region private

        /// <summary>
        /// Kept so that Set can push configuration back through the comms server node.
        /// </summary>
        private FenteVio.IUnconfiguredNode _rawNode;

        private int _ethernetGroupId;
        private int _ethernetNodeId;

        private CommsAddress _address;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="node">Node object returned.</param>
        public DiscoveredUnconfiguredNode(FenteVio.IUnconfiguredNode node)
        {
            _rawNode = node;

            TypeName = node.TypeName;
            Name = node.Name;

            // The address is copied out of the raw node once; later changes through the Address
            // setter are what Set sends back, not the raw node's values.
            _address = CommsAddress.CreateIPAddress(node.IPAddress);
            _address.Netmask = node.Netmask;
            _address.Gateway = node.Gateway;
            _address.DhcpEnabled = node.DHCPEnabled;
            _address.DhcpAcquired = node.DHCPAquired;
            _address.MACAddress = node.MACAddress;
            _ethernetGroupId = node.EthernetGroupID;
            _ethernetNodeId = node.EthernetNodeID;

            // Device identifiers and the discovery adapter come only from the newer interface;
            // older nodes leave them at zero and null.
            if (node is FenteVio.IUnconfiguredNode2 node2)
            {
                DeviceTypeIdentifier = (uint)node2.DeviceTypeId;
                DeviceIdentifier = (uint)node2.DeviceId;
                try
                {
                    // The colons are removed because PhysicalAddress.Parse on .NET Framework
                    // accepts only hyphen-separated or unseparated hex, for example
                    // "00:11:22:33:44:55" becomes "001122334455". A malformed value leaves
                    // DiscoveryAdapter null.
                    DiscoveryAdapter = PhysicalAddress.Parse(node2.DiscoveryAdapterMAC.Replace(":", ""));
                }
                catch { }
            }
        }

        #region INode

        /// <summary>
        /// Get/Set node type name.
        /// </summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// Return the node type name as observed by the ethernet discovery protocol - this gets a bit vague when product
        /// names are the same for different host and display types (typical product 'CxxP, Dxxx' variants)
        /// </summary>
        public string DiscoveryTypeName => TypeName;

        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the address of the device.
        /// See <see cref="INode.Address"/>. Accepts only IP-type addresses at this point.
        /// </summary>
        public CommsAddress Address
        {
            get => _address;

            set
            {
                // Only non-null IP addresses are accepted, because Set needs a primary address,
                // netmask and gateway.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Address));
                }

                if (!value.IsIPAddress)
                {
                    throw new ArgumentException("Address must be an IP address.");
                }

                _address = value;
            }
        }

        /// <summary>
        /// Always the same object as Address, so replacing Address also changes InterfaceAddress.
        /// </summary>
        public CommsAddress InterfaceAddress => _address;

        public bool DiscoveredViaDIP => true;

        /// <summary>
        /// The device type id for the device that was discovered from the comms layer's device cache.
        /// </summary>
        public uint DeviceTypeIdentifier { get; internal set; }

        /// <summary>
        /// The device id for the device that was discovered from the comms layer's device cache.
        /// </summary>
        public uint DeviceIdentifier { get; internal set; }

        [Obsolete("No longer available from INode. Can be obtained from FenveZa.Comms.Discovery.INetworkScanDevice (Comms Support) instead.")]
        public string VersionSummaryString => string.Empty;

        /// <summary>
        /// Gets the physical (MAC) address of the adapter that discovered the device
        /// from the comms layer's device cache.
        /// 
        /// Will be null if the physical address is not known.
        /// </summary>
        public PhysicalAddress DiscoveryAdapter { get; private set; }

        #endregion

        /// <summary>
        /// Update configuration information of the node.
        /// </summary>
        /// <param name="username">The user-name to update the user-name on the node with.</param>
        /// <param name="password">The password to update the password on the node with.</param>
        /// <returns>Success or fail.</returns>
        public bool Set(string username, string password) =>
            _rawNode.SetConfiguration(
                _address.DhcpEnabled,
                _address.PrimaryAddressAsString,
                _address.Netmask,
                _address.Gateway,
                _ethernetGroupId,
                _ethernetNodeId,
                username,
                password);

        /// <summary>
        /// Gets the <see cref="Protocol"/> object containing information about the preferred protocol to use to access the device.
        /// The discovered device is only able to tunnel ECMP over ethernet.
        /// </summary>
        public Protocol Protocol { get => FenveZa.CommsServer.Protocol.EthernetProtocol (); set => throw new InvalidOperationException (); }
    }
}
