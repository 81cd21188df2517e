/*
 * Applies factory defaults. When the first argument is a region enum and the device has a comms
 * value provider, it picks one of four load codes by region and scope. It writes that code to
 * "ParameterMm00" in menu 11, then resets the device and returns the reset's result. Any other
 * input returns false.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("Default", 3)]
    public class Default : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            // If arg1 is not an IEnum, everything is skipped, arg2 is never read, and the method
            // returns false.
            if (arg1 is IEnum region)
            {
                // This is a direct cast, so a null arg2, or one that is not a DefaultScope, throws
                // here instead of returning false.
                var scope = (DefaultScope)arg2; // Dev Options - Default/Current-Default
                if (device.ValueProvider != null && (device.ValueProvider as ICommsValueProvider) != null)
                {
                    long defaultValue;
                    // For example, a US region with DefaultScope.Default loads
                    // LoadUsExceptOptions. A non-US region with any other scope loads
                    // LoadStandard.
                    if (region.Value == OlympianControl.LoadUs)
                    {
                        if (scope == DefaultScope.Default)
                        {
                            defaultValue = OlympianControl.LoadUsExceptOptions;
                        }
                        else
                        {
                            defaultValue = OlympianControl.LoadUs;
                        }
                    }
                    else
                    {
                        if (scope == DefaultScope.Default)
                        {
                            defaultValue = OlympianControl.LoadStandardExceptOptions;
                        }
                        else
                        {
                            defaultValue = OlympianControl.LoadStandard;
                        }
                    }
                    // Issue: since we don't have a proper handler for System parameter = no. of First Reset
                    // voilating the General Purpose Api => ok for now...
                    bool success = (device.Menu(11).Parameter("ParameterMm00").SetValue(defaultValue) == ValueStatus.OK);
                    // The reset runs only after the write reports OK, so a failed write leaves the
                    // device unreset and returns false.
                    if (success)
                    {
                        result = device.Reset();
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
    }
}
