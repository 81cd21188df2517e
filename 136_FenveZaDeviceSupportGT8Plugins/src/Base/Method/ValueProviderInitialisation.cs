using FenveZa.Devices;
using FenveZa.DeviceSupport.GT8.Plugins.Base.Property;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Method
{
    /// <summary>
    /// Family-wide GT8 value-provider initialisation; the Elevator and Pump handlers derive from it
    /// and give their own mode-dependent parameter list.
    /// </summary>
    [DeviceMethodMetadataAttributes("ValueProviderInitialisation")]
    public class ValueProviderInitialisation : IDeviceMethodExtension
    {
        protected virtual void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }

        /// <summary>
        /// Puts the mode-dependent parameters on the poll when a value provider is attached;
        /// always true.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            if (device.ValueProvider != null)
            {
                AddRemoveModeDependentParametersOnPoll(device, true);
            }

            return true;
        }
    }
}
