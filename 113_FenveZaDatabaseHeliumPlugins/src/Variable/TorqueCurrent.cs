using FenveZa.Devices;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable TorqueCurrent.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT")]
    public class TorqueCurrent : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
           // The range is symmetric about zero.
           return -Maximum(device);
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            // This shares the MotorCurrent limit, so it carries the same power-factor
            // preconditions.
            MotorCurrent current = new MotorCurrent();
            return current.Maximum(device);
        }

        #endregion
    }
}
