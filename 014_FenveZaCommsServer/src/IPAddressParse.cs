using System;
using System.Net;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Method to take a string and try to conver it in to an IPAddress
	/// 
	/// supplied because IPAddress.Parse("203.0.113.7!1394") fails
	/// </summary>
	public class IPAddressParse
	{
		/// <summary>
		/// Try to convert an address to an IPAddress
		/// </summary>
		/// <param name="address">address to convert</param>
		/// <returns>IP address or null if it could not be converted</returns>
		public static IPAddress ConvertStringToIP(string address)
		{
			if (string.IsNullOrEmpty(address)) return null;

            IPAddress ip;
            var str = address.Split(
                    new []{ "!"},
                    StringSplitOptions.None)[0].Replace("(", "").Replace(")", "");

            try
            {
                ip = IPAddress.Parse(str);
            }
            catch (Exception)
            {
                // A parse failure gives null instead of an exception, the same as for null or
                // empty input.
                ip = null;
            }
            return ip;
		}
	}
}
