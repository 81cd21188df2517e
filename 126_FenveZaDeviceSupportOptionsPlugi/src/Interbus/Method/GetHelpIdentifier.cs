/*
 * Returns the fixed help name "SI-Interbus" for both registered classifiers, ignoring the device
 * and arguments.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.Interbus.Method

{
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 400, 65940, 65950)]
    public class GetHelpIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return("SI-Interbus");
        }
    }
}
