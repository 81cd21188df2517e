using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Speed
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED")]
    public class Speed : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The minimum for this variable</returns>
        public decimal Minimum(IDevice device)
        {
            decimal systemValue = 0;

            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            // Twice the reference minimum; open loop gives -1100, RFC modes -100000 before the
            // clamp.
            systemValue = speedFrequencyReference.Minimum(device) * 2;

            // Clamp keeps the result within -50000..0, so RFC modes end at -50000.
            VariableCommon.Clamp(ref systemValue, 0, -50000);
            return systemValue;
        }

        /// <summary>
        /// Gets the maximum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The maximum for this variable</returns>
        public decimal Maximum(IDevice device)
        {
            decimal systemValue = 0;

            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            // Twice the reference maximum; open loop gives 1100, RFC modes 100000 before the
            // clamp.
            systemValue = speedFrequencyReference.Maximum(device) * 2;

            // Clamp keeps the result within 0..50000.
            VariableCommon.Clamp(ref systemValue, 50000, 0);
            return systemValue;
        }

        #endregion
    }
}
