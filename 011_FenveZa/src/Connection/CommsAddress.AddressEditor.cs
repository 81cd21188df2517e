using System.Net;

namespace FenveZa.Connection
{
    /// <summary>
    /// Members the comms address editor (013 CommsAddressPropertiesViewModel) uses.
    /// </summary>
    public partial class CommsAddress
    {
        public static CommsAddress CreateIPAddress(IPAddress address, int slot = 0, int port = DefaultTcpPort)
        {
            return new CommsAddress(address, slot, port);
        }

        /// <summary>
        /// The IP address of an Ethernet address; null for other protocols.
        /// </summary>
        public IPAddress NetIPAddress => IsIPAddress ? System.Net.IPAddress.Parse(_primary) : null;

        /// <summary>
        /// The AMS net id of a TwinCAT ADS address; empty for other protocols.
        /// </summary>
        public string TwinCATAdsAddress => IsTwinCATADSAddress ? _primary : string.Empty;
    }
}
