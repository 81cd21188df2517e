/*
 * Loads drive defaults over a comms connection. It picks one of two load options from arg1, writes
 * it to LoadDefaults in menu 4, then resets the device so the value takes effect.
 */
using FenveZa.Menus;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("Default", 2)]
    public class Default : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool returnValue = false;

            // Without a comms value provider nothing is written and false is returned.
            if (device?.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
            {
                long loadVal;

                // We only have two options here.
                if (arg1 as IEnum != null && ((IEnum)arg1).Value == HeliumControl.LoadUs)
                {
                    loadVal = HeliumControl.LoadUs;
                }
                else
                {
                    // Any arg1 that is not an IEnum holding LoadUs, null included, selects the
                    // standard load.
                    loadVal = HeliumControl.LoadStandard;
                }

                // The reset runs only after a NoError write, and its result becomes the return
                // value.
                if (device.Menu(4).Parameter("LoadDefaults").SetValue(loadVal) == ValueStatus.NoError)
                {
                    // Force a reset to get the value loaded properly.
                    returnValue = device.Reset();
                }
            }

            return returnValue;
        }
    }
}
