/*
 * Treats save as unsupported: it returns false for every device and argument without touching the
 * device.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.MCi.Method
{
    [DeviceMethodMetadataAttributes("Save", 300, 65856, 65847, 65848, 65846, 65850, 65851, 65849)]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return(false);
        }
    }
}
