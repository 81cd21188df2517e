using FenveZa.Devices;
using FenveZa.Parameters;
using System.Reflection;

namespace FenveZa.DeviceSupport.Options.Plugins.ProfiNet.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the Image Identifier for a Profinet Module.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 400, 65968, 65970, 65976)]
    public class GetImageIdentifier : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of GetImageLookup for the "ProfinetModule" device ProductId that is append to all profinet image identifiers.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <returns>
        /// This sensor device Image identifier as a string
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // One identifier for every Profinet module this extension is registered for, whatever
            // its version. Unlike the help and diagnostics identifiers, no V2/V3 split is made.
            return "SI-Profinet";
        }
    }
}
