/*
 * Device method registered as ClearTrip. It accepts a trip number as its first argument and
 * returns a bool derived from a local error code.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("ClearTrip", 3)]
    public class ClearTrip : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            int uErr = 0;
            if (arg1 is int tripNo)
            {
            }
            return uErr != 0;
        }
    }
}
