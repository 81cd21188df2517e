using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Torque Current Unipolar
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT_UNIPOLAR")]
    public class TorqueCurrentUnipolar : IDeviceVariableExtension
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
            // The unipolar form starts at zero.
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
            // The maximum comes from TorqueCurrent, so both share the same limit of 1000.
            TorqueCurrent torqueCurrent = new TorqueCurrent();
            return torqueCurrent.Maximum(device);
        }

        #endregion
    }
}
