/*
 * Returns false for every call without touching the device, so a reset request never succeeds
 * here.
 */
using FenveZa.Devices;
namespace FenveZa.DeviceSupport.Options.Plugins.IO24Plus.Method
{
    [DeviceMethodMetadataAttributes("Reset", 100, 65644)]
    public class Reset : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
