namespace FenveZa.Setup.Utilities
{
    using System.Linq;
    using System.Net;
    using Connection;
    using Menus;
    using Parameters;

    /// <summary>
    /// Provides methods to aid manipulating IP addresses.
    /// </summary>
    public static class IpAddressHelper
    {
        /// <summary>
        /// Gets the default net mask of an IP address.
        /// </summary>
        public static IPAddress DefaultNetMask
        {
            get
            {
                // Each property get returns a new instance.
                return new IPAddress(new byte[] { 255, 255, 255, 0 });
            }
        }

        /// <summary>
        /// Gets the default gateway address.
        /// </summary>
        public static IPAddress DefaultGatewayAddress
        {
            get
            {
                return new IPAddress(new byte[] { 192, 168, 1, 254 });
            }
        }

        /// <summary>
        /// Gets the default IP address used for the Industrial Ethernet Toolkit.
        /// </summary>
        public static IPAddress DefaultIPAddressInternal = new IPAddress(new byte[] { 192, 168, 1, 100 });

        /// <summary>
        /// Creates a CommsAddress that represents the default Ethernet configuration
        /// used by the Industrial Ethernet Toolkit.
        /// </summary>
        /// <param name="slot">The slot whose default IP address is being specified.</param>
        /// <returns>A commsaddress containing the default IP address.</returns>
        public static CommsAddress CreateDefaultIpCommsAddress(int slot)
        {
            // Every slot gets the same default address, and only the slot number differs.
            return CommsAddress.CreateIPAddress(DefaultIPAddressInternal, slot, 6160);
        }

        /// <summary>
        /// Attempts to get an IP address given an instance of an ethenet menu and
        /// the name of the specified IP address parameter.
        /// </summary>
        /// <param name="ethernetMenu">An instance of an ethernet menu.</param>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <returns>An IP address.</returns>
        public static IPAddress TryGetIpAddressFromParameter(IMenu ethernetMenu, string parameterName)
        {
            try
            {
                // The null-conditional operator leaves the result null when the parameter is
                // missing. The value is then formatted in decimal, and IPAddress.Parse reads a
                // bare number as a whole address, so 3232235876 parses to 192.168.1.100.
                uint? attemptedIPv4 = ethernetMenu.Parameter(parameterName)?.Value.AsUInt;
                if (attemptedIPv4 != null)
                {
                    // Any exception from the parameter or from parsing falls through to the null
                    // return.
                    return IPAddress.Parse(attemptedIPv4.ToString());
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Converts an IP address to an unsigned integer.
        /// </summary>
        /// <param name="ipAddress">The IP address to convert.</param>
        /// <returns>The converted IP address as an unsigned integer.</returns>
        public static uint ConvertFromIpAddressToInteger(IPAddress ipAddress)
        {
            return ConvertFromIpAddressToInteger(ipAddress.ToString());
        }

        /// <summary>
        /// Converts an IP address in string format to an unsigned int.
        /// </summary>
        /// <param name="ipAddress">The IP address to convert.</param>
        /// <returns>The converted IP address as an unsigned integer.</returns>
        public static uint ConvertFromIpAddressToInteger(string ipAddress)
        {
            try
            {
                byte[] ipBytesArray = IPAddress.Parse(ipAddress).GetAddressBytes();

                if (System.BitConverter.IsLittleEndian)
                {
                    System.Array.Reverse(ipBytesArray);
                }

                return System.BitConverter.ToUInt32(ipBytesArray, 0);
            }
            catch
            {
                // An address that cannot be parsed returns 0, which is the same value as 0.0.0.0.
                // IPv6 input parses but yields 16 bytes, and only the first 4 of those (after
                // reversal) are used.
                return 0;
            }
        }
    }
}
