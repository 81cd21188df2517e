/*
 * Writes two parameters over a communications value provider and reports success by the status of
 * the second write.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    [DatabaseClient.DeviceMethodMetadataAttributes("Reset")]
    public class Reset : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            if ((device.ValueProvider != null) && (device.ValueProvider is ICommsValueProvider))
            {
                IMenu menu = device.Menu(20);
                if (menu != null)
                {
                    IParameter parameter = menu.Parameter(6);
                    if (parameter != null)
                    {
                        // Optional step: it is skipped if menu 20 or its parameter 6 is absent,
                        // and the status of this write is not checked.
                        parameter.SetValue(decimal.Zero);
                    }
                }
                // The result depends only on writing 100 to UserTrip in menu 10 returning Ok.
                // Without a comms provider nothing is written and false is returned.
                if (device.Menu(10).Parameter("UserTrip").SetValue(new decimal(100)) == ValueStatus.Ok)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
