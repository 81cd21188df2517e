using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Database.HeliumPlugins.Property;

namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// After connecting, polling is set up for the mode-dependent parameters.
    /// </summary>
    [DeviceMethodMetadataAttributes("ValueProviderInitialisation")]
    public class ValueProviderInitialisation : IDeviceMethodExtension
    {
        /// <summary>
        /// The method entry point to add any post a new connection is made to a device.
        /// </summary>
        /// <param name="device">The device against which the meta data extension is activated.</param>
        /// <param name="arg1">Any argument to be passed with the activation.</param>
        /// <param name="arg2">Any argument to be passed with the complimenttory arg1.</param>
        /// <returns></returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            int retVal = 1;
            Device heliumDevice = device as Device;

            if (device.ValueProvider != null)
            {
                Mode.AddRemoveModeDependentParametersOnPoll(heliumDevice, true);
            }
            
            // retVal is never changed, so this always returns true.
            return retVal != 0;                    
        }
    }
}
