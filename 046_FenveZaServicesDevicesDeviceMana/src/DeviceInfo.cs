/*
 * Holds one immutable family and product pair with an exclude flag, all set once in the
 * constructor; exclude defaults to false.
 */
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.Services.Devices.DeviceManager
{
    internal class DeviceInfo
    {
        public int Family { get; }
        public int Product { get; }
        public bool Exclude { get; }

        public DeviceInfo(int family, int product, bool exclude = false)
        {
            Family = family;
            Product = product;
            Exclude = exclude;
        }
    }
}
