using System.Net;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Multicast IPAddress range used in the discovery
    /// protocol
    /// </summary>
    public class MulticastRange : IPAddressRange
    {
        /// <summary>
        /// The IPv4 multicast block. Both bounds are shared statics passed to the base constructor.
        /// </summary>
        private static readonly IPAddress _lower = IPAddress.Parse("224.0.0.0");
        private static readonly IPAddress _upper = IPAddress.Parse("239.255.255.255");
        /// <summary>
        /// Constructor
        /// </summary>
        public MulticastRange()
            : base(_lower, _upper)
        { }
    }
}
