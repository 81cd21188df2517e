using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Safety.Plugins.Method
{
    /// <summary>
    /// Method getResourceIdentifier class
    /// </summary>
    [DeviceMethodMetadataAttributes("GetResourceIdentifier", 500)]
    public class GetResourceIdentifier : IDeviceMethodExtension
    {
        /// <summary>
        /// Invokes the Method function on a device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The first arg.</param>
        /// <param name="arg2">The second arg.</param>
        /// <returns>returns object</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Same format as the diagnostics identifier: product "P" at version 1.02 gives
            // "PV102".
            return device.Classifier.Product.Name + "V" + device.Version.ToString().Replace(".", "");
        }
    }
}
