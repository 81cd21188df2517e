/*
 * Saves a device's parameters when arg1 is a bool. The bool picks 1001 or 1000 to write to
 * "ParameterMm00" in menu 11, and a Confirmed write is followed by device.Reset(), whose result is
 * returned.
 */
using FenveZa.Connection;
using FenveZa.Database.GT8Plugins.Property;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.GT8Plugins.Method
{
    [DeviceMethodMetadataAttributes("Save")]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            var reset = false;

            if (arg1 is bool)
            {
                var arg = (bool)arg1;

                if (device.ValueProvider != null)
                {
                    var valueProvider = device.ValueProvider as ICommsValueProvider;
                    if (valueProvider != null)
                    {
                        // This initial value is always overwritten by one of the two writes below.
                        var status = unchecked((ValueStatus)(-200));
                        if (arg)
                        {
                            status = device.Menu(11).Parameter("ParameterMm00").SetValue(new decimal(1001));
                        }
                        else
                        {
                            status = device.Menu(11).Parameter("ParameterMm00").SetValue(new decimal(1000));
                        }
                        if (status == ValueStatus.Confirmed)
                        {
                            reset = device.Reset();
                        }
                    }
                }
            }

            // Returns false when arg1 is not a bool, when the device lacks an ICommsValueProvider,
            // or when the write is not Confirmed.
            return reset;
        }
    }
}
