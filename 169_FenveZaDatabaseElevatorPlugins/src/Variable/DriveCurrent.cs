using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Drive Current
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT")]
    public class DriveCurrent : IDeviceVariableExtension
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
            // The range is symmetric about zero around the full-scale current.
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
            // Kept when the full-scale current cannot be read, so the range stays wide instead of
            // zero.
            decimal systemValue = 99999.999M;
            PValue fullScaleCurrent = device.Menu(9).Parameter("FullScaleCurrentKc").Value;

            // Only a read with OK status replaces the default; the read value is clamped to
            // 0..99999.999.
            if (fullScaleCurrent.StatusOk)
            {
                systemValue = fullScaleCurrent.Value;
                VariableCommon.Clamp(ref systemValue, 99999.999M, 0);
            }

            return systemValue;
        }

        #endregion
    }
}
