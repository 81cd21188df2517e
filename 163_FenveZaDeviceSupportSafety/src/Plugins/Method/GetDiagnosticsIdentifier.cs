using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace FenveZa.DeviceSupport.Safety.Plugins.Method
{
    /// <summary>
    /// Method getDiagnosticsIdentifier class
    /// </summary>
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 500)]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension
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
            // Product name, "V", then the version with every dot removed, e.g. product "P" at
            // version 1.02 gives "PV102". The help and resource identifiers use the same format.
            return device.Classifier.Product.Name + "V" + device.Version.ToString().Replace(".", "");
        }
    }
}
