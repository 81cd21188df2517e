using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Power
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POWER")]
    public class Power : IDeviceVariableExtension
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
            // The range is symmetric about zero.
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
            decimal systemValue;

            AcVoltage acVoltage = new AcVoltage();
            DriveCurrent driveCurrent = new DriveCurrent();

            // Three-phase power in kW as root three times voltage times current over 1000; 650 V
            // and 100 A give about 112.58.
            systemValue = 1.73205M * (acVoltage.Maximum(device) * driveCurrent.Maximum(device)) / 1000;

            // Clamp keeps the result within 0..99999.999.
            VariableCommon.Clamp(ref systemValue, 99999.999M, 0);
            return systemValue;
        }

        #endregion
    }
}
