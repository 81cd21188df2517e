using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Connection;
using FenveZa.Menus;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    /// <summary>
    /// Plug-In Number 000.004
    /// </summary>
    [DeviceMethodMetadataAttributes("Save")]
    public class Save : IDeviceMethodExtension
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

            // ok to store the parameters
            if (arg1 is bool)
            {
                bool paramInParameters = (bool)arg1;

                // check if there is a value provider
                if (device.ValueProvider != null && device.ValueProvider is FenveZa.Parameters.Values.ICommsValueProvider)
                {
                    ValueStatus errorFlag = ValueStatus.NoProcessingError;

                    // True writes 1001, which stores the parameters. False writes 1000, which
                    // stores the comms settings.
                    if (paramInParameters)
                    {
                        // set parameter
                        errorFlag = device.Menu(1).Parameter("ParameterMm00").SetValue((PValue)new decimal(1001)); // Store Parameters
                    }
                    else
                    {
                        // set parameter
                        errorFlag = device.Menu(1).Parameter("ParameterMm00").SetValue((PValue)new decimal(1000)); // Store Comms Settings
                    }

                    // The reset runs only when the store command is accepted, and its result
                    // becomes the return value.
                    if (errorFlag == ValueStatus.NoProcessingError)
                    {
                        success = device.Reset();
                    }
                }
            }

            return success;
        }
    }
}
