/*
 * Reports the device's "SoftwareVersion" parameter as a boxed int for the FirmwareVersion
 * property, and reports 0 when the device has no such parameter.
 */
namespace FenveZa.Database.GT8Plugins.Property
{
    [DatabaseClient.DevicePropertyMetadataAttributes("FirmwareVersion")]
    public class FirmwareVersion : DatabaseClient.IDevicePropertyExtension
    {
        public object GetProperty(Devices.IDevice device)
        {
            int prop = 0;

            Parameters.IParameter param = device.Parameter("SoftwareVersion");
            if (!ReferenceEquals(param, null))
            {
                prop = param.GetValue().AsInt;
            }

            return prop;
        }

        public bool SetProperty(Devices.IDevice device, object arg1, object arg2, object arg3)
        {
            // Always false, so this extension offers read access only.
            return false;
        }
    }
}
