using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Acceleration Rate
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_ACCEL_RATE")]
    public class AccelerationRate : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this device to be human readable and nothing more
        /// </summary>
        /// <param name="device">
        /// The parent device to this device index variable.
        /// </param>
        /// <returns>
        /// Returns the minimum value
        /// </returns>
        public decimal Minimum(IDevice device)
        {
            // The minimum is always zero in every mode, so acceleration rates are never negative.
            return 0M;
        }

        /// <summary>
        /// Gets the maximum for this device to be human readable and nothing more
        /// </summary>
        /// <param name="device">
        /// The parent device to this device index variable.
        /// </param>
        /// <returns>
        /// Returns the maximum value
        /// </returns>
        public decimal Maximum(IDevice device)
        {
            decimal systemValue = 0;

            // Any mode other than open loop, RFC-A or RFC-S leaves the maximum at zero, which the
            // clamp below keeps.
            long mode = device.Mode.Value;
            if (mode == GT8ElevatorMode.OpenLoop)
            {
                systemValue = 3200;
            }
            else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
            {
                systemValue = 3200;
            }

            // Clamp bounds the result to 0..3200 whatever the mode branches set.
            VariableCommon.Clamp(ref systemValue, 3200, 0);
            return systemValue;
        }

        #endregion
    }
}
