/*
 * Writes 1000 to the "ParameterMm00" parameter of menu 11. If the write returns ValueStatus.OK, it
 * resets the device and returns the reset's result.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.EVC.Method
{
    [DeviceMethodMetadataAttributes("Save", 0, new int[] {50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68})]
    public class Save : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        public object Method(IDevice device, object arg1, object arg2)
        {
            bool retVal = false;

            // The argument only has to be a bool, and its value is never read. True and false
            // therefore behave alike, while any other type gives false.
            if (arg1 is bool)
            {
                if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
                {
                    IMenu menu11 = device.Menu(11);
                    if (menu11.Parameter("ParameterMm00").SetValue((PValue) 1000m) == ValueStatus.OK)
                    {
                        retVal = device.Reset();
                    }
                }
            }

            return retVal;
        }

        #endregion
    }
}
