using System.Net;

namespace FenveZa.Connection
{
    /// <summary>
    /// Members the discovery parts (015 FenveZa.Comms, 016, 047) and 079 use.
    /// </summary>
    public partial class CommsAddress
    {
        private const int MaxRtuNode = 247;

        /// <summary>
        /// The IP address of an Ethernet address (as <see cref="NetIPAddress"/>); null for other protocols.
        /// </summary>
        public IPAddress IpAddress => NetIPAddress;

        public static CommsAddress CreateIPAddressWithOption(IPAddress address, int slot)
        {
            return CreateIPAddress(address, slot);
        }

        /// <summary>
        /// An ADS address naming only the controller (port 0), e.g. to find the protocol engine for it.
        /// </summary>
        public static CommsAddress CreateTwinCATADSAddress(string netId)
        {
            return CreateTwinCATADSAddress(netId, 0);
        }

        /// <summary>
        /// The next address of the same kind (slot and port kept): the next IPv4 address, or the next
        /// serial node; null when the range is exhausted or the address kind has no order.
        /// </summary>
        public CommsAddress GetNext()
        {
            if (IsIPAddress)
            {
                var bytes = NetIPAddress.GetAddressBytes();
                for (var i = bytes.Length - 1; i >= 0; i--)
                {
                    if (++bytes[i] != 0)
                    {
                        return new CommsAddress(new IPAddress(bytes), Slot, _port);
                    }
                }
                return null;
            }
            if (IsRTUAddress && PrimaryAddressAsInteger < MaxRtuNode)
            {
                return CreateRTUAddress(PrimaryAddressAsInteger + 1, Slot, _port);
            }
            return null;
        }
    }
}
