using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Regeneration Reactive
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_REGEN_REACTIVE")]
    public class RegenerationReactive : IDeviceVariableExtension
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
            // The maximum is fixed and does not depend on device settings.
            decimal systemValue = 1000.0M;
            return systemValue;
        }

        #endregion
    }
}
