/*
 * Zeroes a drive parameter and then resets the device, but only over a communications value
 * provider; the boolean result reports whether the reset ran and succeeded.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    [DatabaseClient.DeviceMethodMetadataAttributes("Default")]
    public class Default : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            // arg1 is only type-checked as an IEnum and its value is not read. Without a comms
            // provider nothing is written and false is returned.
            if (((arg1 is IEnum) && (device.ValueProvider != null)) && (device.ValueProvider is ICommsValueProvider))
            {
                IMenu menu = device.Menu(0x13);
                if (menu != null)
                {
                    IParameter parameter = menu.Parameter(0x10);
                    if (parameter != null)
                    {
                        parameter.SetValue(decimal.Zero);
                        // Reached only when menu 0x13 and its parameter 0x10 both exist, so a
                        // missing menu or parameter skips the reset and leaves the result false.
                        result = device.Reset();
                    }
                }
            }
            return result;
        }
    }
}
