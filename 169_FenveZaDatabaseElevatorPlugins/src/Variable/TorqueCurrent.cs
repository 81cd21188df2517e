using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Torque Current
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT")]
    public class TorqueCurrent : IDeviceVariableExtension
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
            // The range is symmetric about zero, plus or minus 1000.
            return -1 * this.Maximum(device);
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
            // The unipolar torque current reuses this maximum, so changing it changes both.
            decimal systemValue = 1000;
            return systemValue;
        }

        #endregion
    }
}
