/*
 * Writes zero to parameter 6 of menu 20 when that menu and parameter exist, then writes 100 to the
 * "UserTrip" parameter of menu 10. It returns true only if that second write gives ValueStatus.OK.
 * Without a comms value provider nothing is written and the result is false.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.EVC.Method
{
    [DeviceMethodMetadataAttributes("Reset", 0, new int[] {50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68})]
    public class Reset : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        public object Method(IDevice device, object arg1, object arg2)
        {
            bool retVal = false;

            if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
            {
                IMenu menu20 = device.Menu(20);
                if (menu20 != null)
                {
                    IParameter p30006 = menu20.Parameter(6);
                    if (p30006 != null)
                    {
                        // This write's status is not checked, so a failure here does not change
                        // the result.
                        p30006.SetValue((PValue) 0m);
                    }
                }

                IMenu menu10 = device.Menu(10);
                if (menu10.Parameter("UserTrip").SetValue((PValue) 100m) == ValueStatus.OK)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        #endregion
    }
}
