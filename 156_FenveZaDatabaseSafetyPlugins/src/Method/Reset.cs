/*
 * Device method registered as "Reset"; it ignores the device and both arguments and returns false.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.SafetyPlugins.Method
{
    [DeviceMethodMetadataAttributes("Reset")]
    public class Reset : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
