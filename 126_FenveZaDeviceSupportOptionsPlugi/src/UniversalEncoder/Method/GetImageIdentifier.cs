using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Options.Plugins.UniversalEncoder.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the Image Identifier for a Universal Encoder.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 100, 65642)]
    public class GetImageIdentifier : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of GetImageLookup for the "UniversalEncoder" device ProductId that is append to all universal encoder image identifiers.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <returns>
        /// This sensor device Image identifier as a string
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // The same string is returned for every device and argument. The module's state is not
            // consulted.
            return "SI-Encoder";
        }
    }
}
