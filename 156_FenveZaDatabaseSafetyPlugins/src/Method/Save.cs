/*
 * Device method registered as "Save"; it ignores the device and both arguments and returns false.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.SafetyPlugins.Method
{
    [DeviceMethodMetadataAttributes("Save")]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
