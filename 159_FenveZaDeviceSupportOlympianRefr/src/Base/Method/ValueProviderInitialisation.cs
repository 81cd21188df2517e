using FenveZa.Devices;
using FenveZa.Parameters.Values;


namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("ValueProviderInitialisation", 3)]
    public class ValueProviderInitialisation : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            int result = 1;

            // Mode-dependent parameters are registered for polling only when a value provider
            // exists; true is returned either way.
            if (device.ValueProvider != null)
            {
                // At this point in the device's lifecycle, the ValueProvider exists, because it was setup
                // during the IDevice inititalisation stage.
                Property.Mode.AddRemoveModeDependentParametersOnPoll(device, true);
            }
            return result != 0;
        }
    }
}
