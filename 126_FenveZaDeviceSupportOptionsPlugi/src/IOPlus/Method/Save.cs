/*
 * Treats save as unsupported: it returns false for every device and argument without touching the
 * device.
 */
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Parameters;


namespace FenveZa.DeviceSupport.Options.Plugins.IOPlus.Method
{
    [DeviceMethodMetadataAttributes("Save", 200, 65745, 65748)]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
