/*
 * Converts a comms address into a new instance: IP-based addresses are rebuilt from the IP, the
 * option address and the given TCP port, while others are re-parsed from their text with the given
 * COM port, throwing FormatException when parsing fails. The one-argument overload parses the
 * address's string conversion.
 */
using FenveZa.Common.Utils;
using FenveZa.Connection;
using System;


namespace FenveZa.Comms.UI.Helpers
{
  /// <summary>
  /// Helper off/on ramp between new Connection.CommsAddress and old CommsServer.CommsAddress
  /// </summary>
  public static class AddressHelpers
  { 
    public static CommsAddress Convert(CommsAddress address, int comport = 0, int tcpport = 0)
    { 
      CommsAddress newAddress;
      
      if (address.IsIPBased)
        newAddress = new CommsAddress(address.IpAddress, address.OptionAddressAsInteger, tcpport);
      else if (!CommsAddress.TryParse(address.ToString(), comport, out newAddress))
        throw new FormatException("Address text could not be parsed: " + address);
      
      return newAddress ;
    }

    public static CommsAddress Convert(CommsAddress address)
    {
      return CommsAddress.Parse((string)address);
    }
  }
}
