/*
 * Sets parameter 16 of menu 19 to zero and then resets the device, but only when the first
 * argument is an IEnum and the device works through a comms value provider. The result is a boxed
 * bool that is false whenever one of these checks fails.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.EVC.Method
{
    [DeviceMethodMetadataAttributes("Default", 0, new int[] {50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68})]
    public class Default : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        public object Method(IDevice device, object arg1, object arg2)
        {
            bool retVal = false;

            if (arg1 is Parameters.IEnum && device.ValueProvider != null && device.ValueProvider is Parameters.Values.ICommsValueProvider)
            {
                IMenu menu19 = device.Menu(19);
                if (menu19 != null)
                {
                    Parameters.IParameter p19016 = menu19.Parameter(16);
                    if (p19016 != null)
                    {
                        p19016.SetValue((PValue) 0m);
                        // The write's status is not checked, so the result comes from
                        // device.Reset() alone.
                        retVal = device.Reset();
                    }
                }
            }

            return retVal;
        }

        #endregion
    }
}
