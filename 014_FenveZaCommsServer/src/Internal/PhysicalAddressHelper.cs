using System.Net.NetworkInformation;

namespace FenveZa.CommsServer.Internal
{
    /// <summary>
    /// Helper class to convert string to PhysicalAddress.
    /// </summary>
    internal static class PhysicalAddressHelper
    {
        /// <summary>
        /// Tries to convert from 'DE:AD:BE:EF:11:D5' or 'DEADBEEF11D5' to PhysicalAddress.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static PhysicalAddress FromString(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;

            try
            {
                // Only colons are removed. Other separators are left for PhysicalAddress.Parse,
                // which may reject them.
                s = s.Replace(":", string.Empty);
                PhysicalAddress ret = PhysicalAddress.Parse(s);
                return ret;
            }
            catch
            {
                // Any parse failure returns null, the same as empty input.
                return null;
            }
        }
    }
}
