/*
 * Captures one network interface's IPv4 setup once, in the constructor: the first IPv4 address
 * that has a usable mask, the mask length, the network and broadcast addresses, the assignable
 * host range, the first IPv4 gateway, and the DHCP and link-local flags. If reading the IP
 * properties fails, the failure is swallowed and those properties stay null, 0 or false. The
 * static helpers do the byte-wise mask arithmetic that the instance subnet checks depend on. Only
 * PhysicalAddress is read live after construction.
 */
using System.Net;
using System.Net.NetworkInformation;
using System;
using System.Linq;


namespace FenveZa.Services.Discovery
{
    public class NetworkInterfaceData
    {
        /// <summary>
        /// Throws ArgumentNullException for a null interface; every other failure is absorbed and
        /// leaves the properties empty.
        /// </summary>
        public NetworkInterfaceData(NetworkInterface iface)
        {
            if (iface == null)
            {
                throw new ArgumentNullException("iface");
            }
            this.Interface = iface;
            this.Name = iface.Name;

            try
            {
                IPInterfaceProperties ipProperties = iface.GetIPProperties();
                // A NetworkInformationException here leaves both DHCP flags false, but the address
                // and gateway scan below still runs.
                try
                {
                    IPv4InterfaceProperties ipv4Properties = ipProperties.GetIPv4Properties();
                    DhcpEnabled = ipv4Properties.IsDhcpEnabled;
                    UsingLinkLocalAddress = ipv4Properties.IsAutomaticPrivateAddressingActive;
                }
                catch (NetworkInformationException)
                {
                    // PC Does not support IPv4
                }

                foreach (UnicastIPAddressInformation unicastAddress in ipProperties.UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                        !unicastAddress.IPv4Mask.Equals(IPAddress.None))
                    {
                        IpAddress = unicastAddress.Address;
                        Netmask = unicastAddress.IPv4Mask;
                        NetmaskBits = GetNetmaskBits(Netmask);

                        byte[] ip = IpAddress.GetAddressBytes();
                        byte[] netMask = Netmask.GetAddressBytes();
                        byte[] netAddress = new byte[4];
                        byte[] networkBCastAddress = new byte[4];
                        for (int i = 0; i < 4; i++)
                        {
                            netAddress[i] = (Byte)(ip[i] & netMask[i]);
                            networkBCastAddress[i] = (Byte)(ip[i] | ~netMask[i]);
                        }

                        NetworkAddress = new IPAddress(netAddress);
                        NetworkBroadcastAddress = new IPAddress(networkBCastAddress);

                        // Calculate the first address that can be assigned in the network
                        netAddress[3]++;
                        LowestUsableNetworkAddress = new IPAddress(netAddress);

                        // Calculate the last address that can be assigned in the range
                        networkBCastAddress[3]--;
                        HighestUsableNetworkAddress = new IPAddress(networkBCastAddress);

                        // Only the first qualifying address is used.
                        break;
                    }
                }

                foreach (GatewayIPAddressInformation gatewayAddress in ipProperties.GatewayAddresses)
                {
                    if (gatewayAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        // Stays null when there is no IPv4 gateway, and IsValidForSubnet then
                        // compares against null.
                        Gateway = gatewayAddress.Address;
                        break;
                    }
                }
            }
            catch
            {
                // Ignore exceptions getting IP Properties.
            }
        }

        public NetworkInterface Interface { get; private set; }

        public string Name { get; private set; }

        public IPAddress IpAddress { get; private set; }

        public IPAddress Netmask { get; private set; }

        public int NetmaskBits { get; private set; }

        public IPAddress Gateway { get; private set; }

        public bool DhcpEnabled { get; private set; }

        public bool UsingLinkLocalAddress { get; private set; }

        public IPAddress NetworkAddress { get; private set; }

        public IPAddress LowestUsableNetworkAddress { get; private set; }

        public IPAddress HighestUsableNetworkAddress { get; private set; }

        public IPAddress NetworkBroadcastAddress { get; private set; }

        /// <summary>
        /// Unlike the other properties, this is read from the interface on every access.
        /// </summary>
        public PhysicalAddress PhysicalAddress
        {
            get
            {
                return Interface.GetPhysicalAddress();
            }
        }


        #region Public Methods

        public override string ToString()
        {
            return Name;
        }

        public string IpAddressWithMaskBits
        {
            get
            {
                if (IpAddress == null)
                {
                    return String.Empty;
                }
                return IpAddress + "/" + NetmaskBits;
            }
        }

        public string NetworkAddressWithMaskBits
        {
            get
            {
                if (NetworkAddress == null)
                {
                    return String.Empty;
                }
                return NetworkAddress + "/" + NetmaskBits;
            }
        }

        /// <summary>
        /// Needs Netmask to be set; if the constructor found no IPv4 address, GetNetworkAddress is
        /// passed null and throws NullReferenceException.
        /// </summary>
        public bool IsOnSameSubnet(IPAddress address)
        {
            // Get Network address by using subnet mask
            IPAddress netAddress = NetworkInterfaceData.GetNetworkAddress(address, Netmask);

            return netAddress.Equals(NetworkAddress);
        }

        public static bool IsOnSameSubnet(IPAddress address, IPAddress netmask, IPAddress address2)
        {
            // Get Network addresses by using subnet mask
            IPAddress netAddress = NetworkInterfaceData.GetNetworkAddress(address, netmask);
            IPAddress netAddress2 = NetworkInterfaceData.GetNetworkAddress(address2, netmask);

            return netAddress.Equals(netAddress2);
        }

        public bool IsValidForSubnet(IPAddress address)
        {
            // Get Network address by using subnet mask
            IPAddress netAddress = NetworkInterfaceData.GetNetworkAddress(address, Netmask);

            return
                netAddress.Equals(NetworkAddress) &&
                !address.Equals(NetworkAddress) &&
                !address.Equals(NetworkBroadcastAddress) &&
                !address.Equals(IpAddress) &&
                !address.Equals(Gateway);
        }


        /// <summary>
        /// Loops over the address's length and indexes the mask with the same index, so both must
        /// be the same family; a 16-byte IPv6 address with a 4-byte IPv4 mask runs past the mask's
        /// end.
        /// </summary>
        public static IPAddress GetNetworkAddress(IPAddress address, IPAddress netmask)
        {
            byte[] addrBytes = address.GetAddressBytes();
            byte[] maskBytes = netmask.GetAddressBytes();
            byte[] netAddress = new byte[addrBytes.Length];

            for (int i = 0; i < addrBytes.Length; i++)
            {
                netAddress[i] = (Byte)(addrBytes[i] & maskBytes[i]);
            }

            return new IPAddress(netAddress);
        }

        public static int GetNetmaskBits(IPAddress netmask)
        {
            byte[] addrBytes = netmask.GetAddressBytes().Reverse().ToArray();
            uint binMask = BitConverter.ToUInt32(addrBytes, 0);

            // A zero mask must return early, because the loop below would never find a set bit.
            if (binMask == 0)
            {
                return 0;
            }

            int count = 0;
            while ((binMask & 1) == 0)
            {
                binMask >>= 1;
                count++;
            }
            return 32 - count;
        }

        public static bool IsLegalSubnetMask(IPAddress mask)
        {
            if (mask == null)
            {
                return false;
            }
            uint binMask = BitConverter.ToUInt32(mask.GetAddressBytes().Reverse().ToArray(), 0);

            if ((binMask & 0x80000000) == 0)
            {
                return false;
            }
            while ((binMask & 1) == 0)
            {
                binMask >>= 1;
            }
            while ((binMask & 1) == 1)
            {
                binMask >>= 1;
            }
            return binMask == 0;
        }

        #endregion
    }
}
