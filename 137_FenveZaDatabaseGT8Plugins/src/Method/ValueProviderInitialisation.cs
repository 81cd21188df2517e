using FenveZa.Database.GT8Plugins.Property;
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.GT8Plugins.Method
{
    /// <summary>
    /// Method extension for 'ValueProviderInitialisation' device method - Method.
    /// </summary>
    [DeviceMethodMetadataAttributes(MethodNames.ValueProviderInitialisation)]
    public class ValueProviderInitialisation
        : IDeviceMethodExtension
    {
        /// <summary>
        /// Starts monitoring the mode-dependent parameters when a value provider is present.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = true;

            // dev is null if the device is not a Device, and
            // AddRemoveModeDependentParametersOnPoll then throws.
            Device dev = device as Device;

            // Monitor mode-dependent parameters for pushing events on change.
            if (device.ValueProvider != null)
            {
                // Handlers are attached for the current mode. Mode.SetProperty detaches them
                // before changing mode, so this must run again for the new mode.
                Mode.AddRemoveModeDependentParametersOnPoll(dev, true);
            }

            return result;
        }
    }
}
