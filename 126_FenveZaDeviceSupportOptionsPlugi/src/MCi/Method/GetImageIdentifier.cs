/*
 * Returns the fixed image name "MCi" for every registered classifier, ignoring the device and both
 * arguments.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.MCi.Method
{
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 300, 65847, 65848, 65846, 65850, 65851, 65849)]
    public class GetImageIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return("MCi");
        }
    }
}
