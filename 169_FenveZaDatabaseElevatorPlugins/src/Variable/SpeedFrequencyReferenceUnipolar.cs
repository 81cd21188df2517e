using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Speed and Frequency Reference Unipolar
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF_UNIPOLAR")]
    public class SpeedFrequencyReferenceUnipolar : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The minimum for this variable</returns>
        public decimal Minimum(IDevice device)
        {
            // The unipolar form starts at zero.
            return 0;
        }

        /// <summary>
        /// Gets the maximum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The maximum for this variable</returns>
        public decimal Maximum(IDevice device)
        {
            // The maximum follows the bipolar reference: 550 in open loop, 50000 in RFC modes,
            // zero otherwise.
            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }

        #endregion
    }
}
