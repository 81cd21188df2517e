using FenveZa.Devices;
using FenveZa.Parameters;
using System.Reflection;

namespace FenveZa.DeviceSupport.Options.Plugins.SLM.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the Image Identifier for a Safe Motion Module.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 100, 65643)]
    public class GetImageIdentifier : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of GetImageLookup for the Safe Motion Module device ProductId.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <returns>
        /// This sensor device Image identifier as a string
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // A constant result. The device and both arguments are ignored.
            return "SI-Encoder";
        }
    }
}
