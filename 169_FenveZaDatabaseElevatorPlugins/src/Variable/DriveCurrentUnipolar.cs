using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Drive Current Unipolar
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT_UNIPOLAR")]
    public class DriveCurrentUnipolar : IDeviceVariableExtension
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
            // The unipolar form starts at zero and shares its upper limit with DriveCurrent.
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
            decimal systemValue;

            // The maximum comes from DriveCurrent, so it follows the full-scale current read from
            // menu 9.
            DriveCurrent driveCurrent = new DriveCurrent();
            systemValue = driveCurrent.Maximum(device);

            // Clamp keeps the result within 0..99999.999 regardless of what DriveCurrent returns.
            VariableCommon.Clamp(ref systemValue, 99999.999M, 0);
            return systemValue;
        }

        #endregion
    }
}
