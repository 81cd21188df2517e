/*
 * Returns false for every call, leaving the device untouched, so a default request never succeeds
 * here.
 */
using FenveZa.Devices;
namespace FenveZa.DeviceSupport.Options.Plugins.IO24Plus.Method
{
    [DeviceMethodMetadataAttributes("Default", 100, 65644)]
    public class Default : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
