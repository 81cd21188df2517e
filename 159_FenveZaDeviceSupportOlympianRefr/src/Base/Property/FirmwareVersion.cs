/*
 * Exposes the device's SoftwareVersion parameter as a read-only integer property. It returns 0
 * when the parameter is absent, and SetProperty refuses every write by returning false.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Property
{
    using FenveZa.Devices;
    using FenveZa.Parameters;

    [DevicePropertyMetadataAttributes("FirmwareVersion", 3)]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            var version = 0;
            var softwareVersion = device.Parameter("SoftwareVersion");
            if (softwareVersion != null)
            {
                version = softwareVersion.GetValue().AsInt;
            }

            return version;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            return false;
        }
    }
}
