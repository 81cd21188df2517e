/*
 * Returns the fixed image name "SI-Ethernet" for every registered classifier, ignoring the device
 * and both arguments.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.Ethernet.Method

{
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 400, 65966, 65973, 65969)]
    public class GetImageIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return("SI-Ethernet");
        }
    }
}
