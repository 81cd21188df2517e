using System.Globalization;
using System.Net;

namespace FenveZa.Connection
{
    /// <summary>
    /// Members the comms server (014 FenveZa.CommsServer) uses: the address text it hands to the
    /// native comms server, copies, and the network settings a scan finds for an Ethernet node.
    /// </summary>
    public partial class CommsAddress
    {
        private string _ethernetMac;

        /// <summary>
        /// The address an SML request is tagged with when it goes to the node the link intercepts
        /// (SmlSection reads an intercept-addressed section back as RTU node 1).
        /// </summary>
        public static CommsAddress InterceptAddress => CreateRTUAddress(1);

        public static CommsAddress CreateRTUAddressWithOption(int address, int slot)
        {
            return CreateRTUAddress(address, slot);
        }

        public static CommsAddress CreateIPAddressWithPort(IPAddress address, int port, int slot = 0)
        {
            return new CommsAddress(address, slot, port);
        }

        /// <summary>
        /// The whole address in its text form, slot included, e.g. "(192.168.1.100).1".
        /// </summary>
        public string WholeAddressAsString => ToString();

        /// <summary>
        /// The node, IP, MAC or net id part of the address, without port or slot.
        /// </summary>
        public string PrimaryAddressAsString => PrimaryAddress;

        public string Netmask { get; set; }

        public string Gateway { get; set; }

        public bool DhcpEnabled { get; set; }

        public bool DhcpAcquired { get; set; }

        /// <summary>
        /// A copy with the same slot and network settings.
        /// </summary>
        public object Clone() => Clone(Slot);

        /// <summary>
        /// A copy for another slot, keeping the network settings.
        /// </summary>
        public object Clone(int slot)
        {
            return new CommsAddress(this, slot)
            {
                _ethernetMac = _ethernetMac,
                Netmask = Netmask,
                Gateway = Gateway,
                DhcpEnabled = DhcpEnabled,
                DhcpAcquired = DhcpAcquired,
            };
        }
    }
}
