/*
 * Writes 1001 or 1000 to ParameterMm00 of menu 11, depending on a boolean argument, then resets
 * the device; the result is the reset's outcome.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("Save", 1)]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            var result = false;

            // A non-bool arg1, including null, returns false without touching the device.
            if (arg1 is bool)
            {
                var save = (bool)arg1;

                // Only a comms value provider gets the write; any other provider returns false.
                if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
                {
                    var status = ValueStatus.BadArguments;
                    if (save)
                    {
                        status = device.Menu(11)
                            .Parameter("ParameterMm00").SetValue((PValue)1001);
                    }
                    else
                    {
                        status = device.Menu(11)
                            .Parameter("ParameterMm00").SetValue((PValue)1000);
                    }

                    // The device's Reset runs only after the write was accepted; a rejected write
                    // returns false with no reset.
                    if (status == ValueStatus.Ok)
                    {
                        result = device.Reset();
                    }
                }
            }

            return result;
        }
    }
}
