using System;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Connection;
using FenveZa.Menus;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    /// <summary>
    /// Plug-In Number 000.007
    /// </summary>
    [DeviceMethodMetadataAttributes("ValueProviderInitialisation")]
    public class ValueProviderInitialisation : IDeviceMethodExtension
    {
        /// <summary>
        /// Methods the specified arg1.
        /// </summary>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <returns>The method response</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            int initialisationResult = 1;

            // Convert device
            Device iDevice = device as Device;

            // check if there is a value provider
            if (device.ValueProvider != null)
            {
                // if mode dependent parameters are available register for events on those parameters
                Property.Mode.AddRemoveModeDependentParametersOnPoll(iDevice, true);
            }

            return (initialisationResult != 0);
        }
    }
}
