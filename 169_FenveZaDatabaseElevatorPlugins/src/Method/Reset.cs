using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Connection;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    /// <summary>
    /// Plug-In Number 000.004
    /// </summary>
    [DeviceMethodMetadataAttributes("Reset")]
    public class Reset : IDeviceMethodExtension
    {
        /// <summary>
        /// Methods the specified arg1.
        /// </summary>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <returns>The method response</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool success = false;

            // check if there is a value provider
            if (device.ValueProvider != null && device.ValueProvider is ICommsOperationsProvider)
            {
                // get operations
                ICommsOperations operations = ((ICommsOperationsProvider)device.ValueProvider).Operations;

                if (operations != null)
                {
                    return operations.Reset(ResetType.ResetToPowerOnState);
                }
            }

            return success;
        }
    }
}
