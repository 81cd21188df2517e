/*
 * Writes GT8Control.NvSave to ParameterMm00 in menu 11. If that write returns Ok, it resets the
 * device and returns the result of the reset.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;

    [DatabaseClient.DeviceMethodMetadataAttributes("Save")]
    public class Save : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            if (arg1 is bool)
            {
                // The short-circuit order means the write is attempted only with a comms value
                // provider. arg1 must be a bool, but its value is not used.
                if (((device.ValueProvider != null) && (device.ValueProvider is FenveZa.Parameters.Values.ICommsValueProvider)) && (device.Menu(11).Parameter("ParameterMm00").SetValue(new decimal(GT8Control.NvSave)) == FenveZa.Parameters.Values.ValueStatus.Ok))
                {
                    result = device.Reset();
                }
            }
            return result;
        }
    }
}
