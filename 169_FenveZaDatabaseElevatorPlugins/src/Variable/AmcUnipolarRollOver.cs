using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// AMC Unipolar Roll Over
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_AMC_UNIPOLAR_ROLL_OVER")]
    public class AmcUnipolarRollOver : IDeviceVariableExtension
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
            // The unipolar form starts at zero and shares its upper limit with the bipolar roll
            // over.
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
            // The maximum comes from the bipolar roll over, int.MaxValue, so both stay in step.
            AmcRollOver amcRollOver = new AmcRollOver();
            return amcRollOver.Maximum(device);
        }

        #endregion
    }
}
