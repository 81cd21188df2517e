/*
 * Writes 1001 to "ParameterMm00" in menu 11 when arg1 is true, or 1000 when it is false. It then
 * resets the device and returns the reset's result.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("Save", 3)]
    public class Save : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Returns false without writing anything when arg1 is not a bool or the device has no
            // comms value provider.
            bool result = false;
            if (arg1 is bool)
            {
                bool save = (bool)arg1;
                if (device.ValueProvider != null && (device.ValueProvider as ICommsValueProvider) != null)
                {
                    ValueStatus advanceResult = ValueStatus.Comms;
                    if (save)
                    {
                        advanceResult = device.Menu(11).Parameter("ParameterMm00").SetValue(1001);
                    }
                    else
                    {
                        advanceResult = device.Menu(11).Parameter("ParameterMm00").SetValue(1000);
                    }
                    // The reset is skipped unless the write reports OK. The initial Comms value is
                    // always overwritten by one of the two branches.
                    if (advanceResult == ValueStatus.OK)
                    {
                        result = device.Reset();
                    }
                }
            }
            return result;
        }
    }
}
