using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Speed and Frequency Reference
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF")]
    public class SpeedFrequencyReference : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The minimum for this variable</returns>
        public decimal Minimum(IDevice device)
        {
            // The range is symmetric about zero, so several other limits follow from this maximum.
            return -1 * this.Maximum(device);
        }

        /// <summary>
        /// Gets the maximum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The maximum for this variable</returns>
        public decimal Maximum(IDevice device)
        {
            decimal systemValue = 0;
            long mode = device.Mode.Value;

            // Modes outside the three known ones leave the maximum at zero.
            if (mode == GT8ElevatorMode.OpenLoop || mode == GT8ElevatorMode.RfcA
                || mode == GT8ElevatorMode.RfcS)
            {
                if (mode == GT8ElevatorMode.OpenLoop)
                {
                    systemValue = 550;
                }
                else
                {
                    // Both RFC modes share the 50000 limit.
                    systemValue = 50000;
                }
            }

            return systemValue;
        }

        #endregion
    }
}
