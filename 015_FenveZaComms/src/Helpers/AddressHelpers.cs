/*
 * Rebuilds a CommsAddress with a new TCP or COM port, or re-parses it from its string form.
 */
using System;
using FenveZa.Connection;

namespace FenveZa.Comms.Helpers
{
    public static class AddressHelpers
    {
        public static CommsAddress Convert(CommsAddress address, int comport = 0, int tcpport = 0)
        {
            CommsAddress newAddr;
            if (address.IsIPBased)
            {
                // IP addresses keep their IP and option value; only the TCP port changes, and it
                // becomes 0 when none is given.
                newAddr = new CommsAddress(address.IpAddress, address.OptionAddressAsInteger, tcpport);
            }
            else
            {
                // Other addresses are rebuilt from their text with the given COM port, and a
                // failed parse throws.
                if (!CommsAddress.TryParse(address.ToString(), comport, out newAddr))
                {
                    throw new FormatException("Address text could not be parsed: " + address);
                }
            }
            return newAddr;
        }

        public static CommsAddress Convert(CommsAddress address)
        {
            // Parses the address's string conversion without changing any port.
            return CommsAddress.Parse((string)address);
        }
    }
}
