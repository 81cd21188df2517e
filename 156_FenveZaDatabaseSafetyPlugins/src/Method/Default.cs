/*
 * Device method registered as "Default"; it ignores the device and both arguments and returns
 * false.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.SafetyPlugins.Method
{
    [DeviceMethodMetadataAttributes("Default")]
    public class Default : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
