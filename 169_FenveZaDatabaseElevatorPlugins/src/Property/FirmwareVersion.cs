/*
 * Exposes the device's SoftwareVersion parameter as a read-only integer firmware version.
 */
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.DatabaseClient;
using FenveZa.Parameters;
using FenveZa.Connection;

namespace FenveZa.Database.ElevatorPlugins.Property
{
    /// <summary>
    /// Plug-In Number 000.036
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion")]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            // 0 is returned when the device has no SoftwareVersion parameter.
            int value = 0;

            // get parameter
            IParameter parameter = device.Parameter("SoftwareVersion");

            if (parameter != null)
            {
                value = parameter.GetValue().AsInt;
            }

            return value;
        }

        /// <summary>
        /// Always refuses writes, so the property can only be read.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // doesn't do anything, make read only
            return false;
        }

    }
}
