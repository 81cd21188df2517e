using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace FenveZa.CommsServer.Utils
{
  /// <summary>
  /// Network Interface information not included in the
  /// NetworkInterface class
  /// </summary>
  public class NetworkInterfaceData
  {
    /// <summary>
    /// Create up to this for this interface
    /// </summary>
    /// <param name="iface"></param>
    public NetworkInterfaceData(NetworkInterface iface)
    {
      if (iface == null)
      {
        throw new ArgumentNullException(nameof(iface));
      }
      Interface = iface;
      Name = iface.Name;

      // Any failure leaves the address fields null, so callers must allow for a null IpAddress,
      // Netmask or Gateway.
      try
      {
        IPInterfaceProperties properties = iface.GetIPProperties();
        try
        {
          IPv4InterfaceProperties ipv4Prop = properties.GetIPv4Properties();
          DhcpEnabled = ipv4Prop.IsDhcpEnabled;
          UsingLinkLocalAddress = ipv4Prop.IsAutomaticPrivateAddressingActive;
        }
        catch (NetworkInformationException)
        {
          // This is thrown on CTNet interfaces that
          // do not have an IPAddress of Netmask.
        }

        // Only the first IPv4 address with a real mask is used; any later ones are ignored.
        foreach (UnicastIPAddressInformation ip in properties.UnicastAddresses)
        {
          if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
          {
            if (!ip.IPv4Mask.Equals(IPAddress.None))
            {
              IpAddress = ip.Address;
              Netmask = ip.IPv4Mask;
              NetmaskBits = GetNetmaskBits(Netmask);

              // Addtional Network calculations
              byte[] address = IpAddress.GetAddressBytes();
              byte[] mask = Netmask.GetAddressBytes();

              byte[] networkAddrBits = new byte[4];
              byte[] networkBraodcastBits = new byte[4];

              for (int i = 0; i < 4; i++)
              {
                networkAddrBits[i] = (byte)(address[i] & mask[i]);
                networkBraodcastBits[i] = (byte)(address[i] | ~(mask[i]));
              }

              // Network address
              NetworkAddress = new IPAddress(networkAddrBits);

              // Broadcast
              NetworkBroadcastAddress = new IPAddress(networkBraodcastBits);

              // First usable address
              networkAddrBits[3]++;
              LowestUsableNetworkAddress = new IPAddress(networkAddrBits);

              // Last Usable address
              networkBraodcastBits[3]--;
              HighestUsableNetworkAddress = new IPAddress(networkBraodcastBits);

              break;
            }
          }
        }

        foreach (GatewayIPAddressInformation gatewayInfo in properties.GatewayAddresses)
        {
          if (gatewayInfo.Address.AddressFamily == AddressFamily.InterNetwork)
          {
            Gateway = gatewayInfo.Address;
            break;
          }
        }
      }
      catch
      {
        // Swallow exception
      }

    }

    /// <summary>
    /// Network Interface
    /// </summary>
    public NetworkInterface Interface { get; private set; }

    /// <summary>
    /// The name used for the Connection ID
    /// This is limited to 15 or 16 characters long
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// The IP Address of the adapter
    /// </summary>
    public IPAddress IpAddress { get; private set; }

    /// <summary>
    /// The Network Mask of the adapter.
    /// </summary>
    public IPAddress Netmask { get; private set; }

    public int NetmaskBits { get; private set; }

    /// <summary>
    /// Gateway
    /// </summary>
    public IPAddress Gateway { get; private set; }

    /// <summary>
    /// Whether DHCP is enabled on this connection.
    /// </summary>
    public bool DhcpEnabled { get; private set; }

    /// <summary>
    /// Whether the interface is using a link local (169.254.x.x) address.
    /// </summary>
    public bool UsingLinkLocalAddress { get; private set; }

    public IPAddress NetworkAddress { get; private set; }

    public IPAddress LowestUsableNetworkAddress { get; private set; }

    public IPAddress HighestUsableNetworkAddress { get; private set; }

    public IPAddress NetworkBroadcastAddress { get; private set; }

    public PhysicalAddress PhysicalAddress
    {
      get { return Interface.GetPhysicalAddress(); }
    }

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
          return string.Empty;
        }
        return this.IpAddress + "/" + this.NetmaskBits;
      }
    }

    public string NetworkAddressWithMaskBits
    {
      get
      {
        if (NetworkAddress == null)
        {
          return string.Empty;
        }
        return this.NetworkAddress + "/" + this.NetmaskBits;
      }
    }

    /// <summary>
    /// Compares against this adapter's own network using its own mask. Netmask must not be null.
    /// </summary>
    public bool IsOnSameSubnet(IPAddress address)
    {
      IPAddress network = GetNetworkAddress(address, Netmask);
      return network.Equals(NetworkAddress);
    }

    public static bool IsOnSameSubnet(IPAddress address, IPAddress netmask, IPAddress address2)
    {
      IPAddress network = GetNetworkAddress(address, netmask);
      IPAddress network2 = GetNetworkAddress(address2, netmask);

      return network.Equals(network2);
    }

    /// <summary>
    /// True only for an address inside the subnet that is not the network, broadcast, adapter or
    /// gateway address.
    /// </summary>
    public bool IsValidForSubnet(IPAddress address)
    {
      IPAddress network = GetNetworkAddress(address, Netmask);
      return (network.Equals(NetworkAddress) &&
        !address.Equals(NetworkAddress) &&
        !address.Equals(NetworkBroadcastAddress) &&
        !address.Equals(IpAddress) &&
        !address.Equals(Gateway));
    }

    #region Static methods to make subnet calcs easier

	/// <summary>
	/// Get Network Address From Address and Subnet Mask
	/// </summary>
	/// <param name="address">Address</param>
	/// <param name="netmask">Subnet Mask</param>
	/// <returns></returns>
	public static IPAddress GetNetworkAddress(IPAddress address, IPAddress netmask)
	{
		byte[] addressBits = address.GetAddressBytes();
		byte[] maskBits = netmask.GetAddressBytes();

		// Works for any address length, but both addresses must have as many bytes as the mask.
		byte[] networkAddrBits = new byte[addressBits.Length];
		for (int i = 0; i < addressBits.Length; i++)
		{
			networkAddrBits[i] = (byte)(addressBits[i] & maskBits[i]);
		}

		return new IPAddress(networkAddrBits);
	}

	/// <summary>
	/// Get Number of Network Bits in Subnet Mask
	/// </summary>
	/// <param name="netmask">netmask</param>
	/// <returns></returns>
	public static int GetNetmaskBits(IPAddress netmask)
	{
		// Need to Reverse Bytes for the BitConverter
		byte[] maskBits = netmask.GetAddressBytes();
		// GetAddressBytes gives network (big-endian) order. Reversing lets a little-endian
		// BitConverter read the first octet as the high byte.
		Array.Reverse(maskBits);
		UInt32 maskValue = BitConverter.ToUInt32(maskBits, 0);

		// Without this check, the loop below would never end on an all-zero mask.
		if (0 == maskValue)
		{
			return 0;
		}

		int numberOfBits = 0;
		while (0 == (maskValue & 1))
		{
			maskValue >>= 1;
			numberOfBits++;
		}

		return 32 - numberOfBits;
	}

	/// <summary>
	/// Get Broadcast Address From Network and Subnet Mask
	/// </summary>
	/// <param name="network">Network</param>
	/// <param name="netmask">Subnet Mask</param>
	/// <returns></returns>
	public static IPAddress GetBroadcastAddress(IPAddress network, IPAddress netmask)
	{
		byte[] addressBits = network.GetAddressBytes();
		byte[] maskBits = netmask.GetAddressBytes();

		byte[] networkAddrBits = new byte[addressBits.Length];
		for (int i = 0; i < addressBits.Length; i++)
		{
			networkAddrBits[i] = (byte)(addressBits[i] | ~(maskBits[i]));
		}

		return new IPAddress(networkAddrBits);
	}

	/// <summary>
	/// Get First Address From Network and Subnet Mask
	/// </summary>
	/// <param name="network">Network</param>
	/// <param name="netmask">Subnet Mask</param>
	/// <returns></returns>
	public static IPAddress GetFirstHostAddress(IPAddress network, IPAddress netmask)
	{
		byte[] addressBits = network.GetAddressBytes();
		byte[] maskBits = netmask.GetAddressBytes();

		byte[] networkAddrBits = new byte[addressBits.Length];
		for (int i = 0; i < addressBits.Length; i++)
		{
			networkAddrBits[i] = (byte)(addressBits[i] & maskBits[i]);
		}

		// add 1 to the final octet
		networkAddrBits[3]++;

		return new IPAddress(networkAddrBits);
	}

	/// <summary>
	/// Get Last Address From Network and Subnet Mask
	/// </summary>
	/// <param name="network">Network</param>
	/// <param name="netmask">Subnet Mask</param>
	/// <returns></returns>
	public static IPAddress GetLastHostAddress(IPAddress network, IPAddress netmask)
	{
		byte[] addressBits = network.GetAddressBytes();
		byte[] maskBits = netmask.GetAddressBytes();

		byte[] networkAddrBits = new byte[addressBits.Length];
		for (int i = 0; i < addressBits.Length; i++)
		{
			networkAddrBits[i] = (byte)(addressBits[i] | ~(maskBits[i]));
		}

		// subtract 1 from the final octet
		networkAddrBits[3]--;

		return new IPAddress(networkAddrBits);
	}

	/// <summary>
	/// Check whether the sub-net mask address is legal.
	/// Basically it checks that it's a bunch of "1" bits followed by a bunch of "0" bits.
	/// </summary>
	/// <param name="mask">Sub-net mask address</param>
	/// <returns>true if legal, false otherwise</returns>
	public static bool IsLegalSubnetMask(IPAddress mask)
	{
		if (mask == null)
			return false;

		byte[] maskBits = mask.GetAddressBytes();
		Array.Reverse(maskBits);
		uint maskValue = BitConverter.ToUInt32(maskBits, 0);

		// A bunch of 1's followed by a bunch of 0's.  Nothing in between.
		if ((maskValue & 0x80000000) == 0)
			return false;
		// Strip the trailing zeros, then the run of ones. Anything left means a zero sits between
		// ones.
		while ((maskValue & 1) == 0)
			maskValue >>= 1;
		while ((maskValue & 1) == 1)
			maskValue >>= 1;
		if (maskValue != 0)
			return false;

		return true;
	}
	#endregion //Static methods to make subnet calcs easier

  }
}
