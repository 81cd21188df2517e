/*
 * Turns a string into a PhysicalAddress without throwing, giving null for blank input or any parse
 * failure.
 */
using System.Net.NetworkInformation;

namespace FenveZa.Virgo.Project.Drives.Extensions
{
    public static class AddressStringExtensions
    {
        public static PhysicalAddress TryParseToPhysicalAddress(this string addressString)
        {
            if (!string.IsNullOrWhiteSpace(addressString))
            {
                try
                {
                    // Every exception from Parse is swallowed, so callers must test the result for
                    // null.
                    return PhysicalAddress.Parse(addressString);
                }
                catch
                {
                }
            }

            return null;
        }
    }
}
