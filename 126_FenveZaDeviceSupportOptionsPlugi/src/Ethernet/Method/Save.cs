/*
 * Treats save as unsupported: it returns false for every device and argument without touching the
 * device.
 */
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Options.Plugins.Ethernet.Method
{
    [DeviceMethodMetadataAttributes("Save", 400, 65966, 65973, 65969)]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return false;
        }
    }
}
