using FenveZa.Devices;
using FenveZa.DeviceSupport.Olympian.Plugins.Base.Property;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("ValueProviderInitialisation", 1)]
    public class ValueProviderInitialisation : IDeviceMethodExtension
    {
        /// <summary>
        /// Add or remove a parameters to activate or deactivate a polling loop. 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="add">All parameters needed to determine the overall state. Monitor ax.26 and ax.7.
        /// If we have a value the polling will work. </param>
        protected virtual void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            // Virtual so derived plug-ins can change how the mode-dependent poll parameters are
            // registered.
            Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }

        /// <summary>
        /// Always returns true, since result never changes from 1. The poll parameters are only
        /// added when a value provider is attached.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            int result = 1;
            if (device.ValueProvider != null)
            {
                AddRemoveModeDependentParametersOnPoll(device, true);
            }

            return result != 0;
        }
    }
}
