using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Speed and Frequency User Reference
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS")]
    public class SpeedFrequencyUserReference : IDeviceVariableExtension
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
            long mode = device.Mode.Value;

            // Modes outside the three known ones leave the minimum at zero.
            if (mode == GT8ElevatorMode.OpenLoop || mode == GT8ElevatorMode.RfcA
                || mode == GT8ElevatorMode.RfcS)
            {
                if (mode == GT8ElevatorMode.OpenLoop)
                {
                    // These values mirror the negative of the SpeedFrequencyReference maximum for
                    // each mode.
                    systemValue = -550;
                }
                else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                {
                    systemValue = -50000;
                }
            }

            return systemValue;
        }

        /// <summary>
        /// Gets the maximum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The maximum for this variable</returns>
        public decimal Maximum(IDevice device)
        {
            // The maximum follows the bipolar reference, so the range stays symmetric.
            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }

        #endregion
    }
}
