/*
 * Re-registers mode-dependent parameters for polling when a value provider is present, the same
 * call a Mode change triggers through PropertyChanged; the method always returns true.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters.Values;

    [DatabaseClient.DeviceMethodMetadataAttributes("ValueProviderInitialisation")]
    public class ValueProviderInitialisation : DatabaseClient.IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = true;
            Device dev = device as Device;
            if (device.ValueProvider != null)
            {
                Property.Mode.AddRemoveModeDependentParametersOnPoll(dev, true);
            }
            return result;
        }
    }
}
