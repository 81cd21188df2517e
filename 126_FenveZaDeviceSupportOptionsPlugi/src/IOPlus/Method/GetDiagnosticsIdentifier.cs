/*
 * Returns the fixed diagnostics name "SI-IO" for both registered classifiers, ignoring the device
 * and arguments.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.IOPlus.Method
{
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 200, 65748, 65745)]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return("SI-IO");
        }
    }
}
