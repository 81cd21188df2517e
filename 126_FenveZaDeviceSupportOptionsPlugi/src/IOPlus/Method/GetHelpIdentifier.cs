/*
 * Returns the fixed help name "SI-IO"; the attribute registers it for one classifier only.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.IOPlus.Method

{
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 200, 65745)]
    public class GetHelpIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return("SI-IO");

        }
    }
}
