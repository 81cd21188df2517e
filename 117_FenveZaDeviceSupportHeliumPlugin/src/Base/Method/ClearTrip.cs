/*
 * Handles the ClearTrip device method and returns false on every call.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("ClearTrip", 2)]
    public class ClearTrip : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            int tripResetDisplayString = 0;

            // The local stays zero, so this comparison with zero is false.
            return tripResetDisplayString != 0;
        }
    }
}
