/*
 * Returns the fixed image name "SI-IO"; the two attributes register this same class for both
 * classifier lists.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.IOPlus.Method
{
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 200, 65748, 65745)]
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 100, 65644)]
    public class GetImageIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return("SI-IO");
        }
    }
}
