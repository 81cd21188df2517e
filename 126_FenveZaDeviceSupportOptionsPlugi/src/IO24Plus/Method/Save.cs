/*
 * Returns false for every call without touching the device, so a save request never succeeds here.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.IO24Plus.Method
{
    [DeviceMethodMetadataAttributes("Save", 100, 65644)]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
