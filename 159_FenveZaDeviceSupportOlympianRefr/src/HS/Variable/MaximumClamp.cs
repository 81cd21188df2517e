using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.HS.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the HS device drive maximum reference clamp range.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_MAXIMUM_CLAMP",
        family: 3,
        products: new int[] { 0x301 })] // Commander HS30 PM (product 0x0301)
    public class MaximumClamp : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #region IDeviceVariableExtension

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="device">This argument is not required for this variable</param>
        /// <returns>The minimum value</returns>
        public decimal Minimum(IDevice device)
        {
            // Fixed range of 0 to 1000 that does not read the device; Motor1MinimumClamp negates
            // this maximum for its own lower bound.
            return 0m;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">This argument is not required for this variable</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            return 1000m;
        }

        #endregion IDeviceVariableExtension
    }
}
