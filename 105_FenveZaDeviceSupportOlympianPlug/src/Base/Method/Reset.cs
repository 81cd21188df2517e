/*
 * Resets a device through its value provider. It prefers a high-level reset from the comms
 * operations and otherwise writes 100 to the UserTrip parameter of menu 10. It returns false when
 * neither route is available or succeeds.
 */
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("Reset", 1)]
    public class Reset : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            var result = false;

            if (device.ValueProvider != null)
            {
                if (device.ValueProvider is ICommsOperationsProvider)
                {
                    ICommsOperations operationsProvider = (device.ValueProvider as ICommsOperationsProvider).Operations;
                    if (operationsProvider != null)
                    {
                        // Returns the operation's own result directly, so the UserTrip write below
                        // is not tried whenever an operations object exists.
                        return operationsProvider.Reset(ResetType.HighLevel);
                    }
                }

                // Reached when the provider is not an operations provider or has no operations
                // object; success means the write returned ValueStatus.Ok.
                if (device.ValueProvider is ICommsValueProvider)
                {
                    PValue newReset = (PValue)100;

                    if (device.Menu(10).Parameter("UserTrip").SetValue(
                            newReset) == ValueStatus.Ok)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
