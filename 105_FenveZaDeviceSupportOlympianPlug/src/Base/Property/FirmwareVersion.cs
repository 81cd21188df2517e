/*
 * Exposes the device's "SoftwareVersion" parameter as a read-only integer property.
 */
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Property
{
    /// =============================================================================
    /// Property plugin
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Property.FirmwareVersion</c>
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion", 1)]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        /// <summary>
        /// Property
        /// </summary>
        public object GetProperty(IDevice device)
        {
            // If the parameter does not exist, the result is 0.
            var firmwareVersion = 0;
            var softwareVersion = device.Parameter("SoftwareVersion");
            if (softwareVersion != null)
                firmwareVersion = softwareVersion.GetValue().AsInt;
            return firmwareVersion;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // The property cannot be written, so every set attempt returns false and changes
            // nothing.
            return false;
        }
    }
}
