/*
 * Resets the device, preferring a full reset through the comms operations object and returning its
 * result directly. If no operations object is available but the provider is a comms value
 * provider, it writes 100 to "UserError" in menu 10 and returns true when that write is OK.
 * Otherwise it returns false.
 */
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("Reset", 3)]
    public class Reset : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            if (device.ValueProvider != null)
            {
                if (device.ValueProvider is ICommsOperationsProvider)
                {
                    ICommsOperations operations = (device.ValueProvider as ICommsOperationsProvider).Operations;
                    // If the provider exposes null Operations, control falls through to the
                    // value-provider path below instead of failing.
                    if (operations != null)
                    {
                        return operations.Reset(ResetType.FullReset);
                    }
                }
                if (device.ValueProvider is ICommsValueProvider)
                {
                    // fake "reset"
                    if (device.Menu(10).Parameter("UserError").SetValue(100) == ValueStatus.OK)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
