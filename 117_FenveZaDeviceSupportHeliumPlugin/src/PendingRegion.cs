using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Helium.Plugins
{
    /// <summary>
    /// Support class to allow us to capture the value held in Region so it can be passed into the device query result.
    /// </summary>
    public static class PendingRegion
    {
        /// <summary>
        /// Gets and sets the region
        /// </summary>
        public static IEnum Region { get; set; }

        /// <summary>
        /// Gets and sets the scope
        /// </summary>
        public static DefaultScope Scope { get; set; }
    }
}
