using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Low Under Voltage
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_LOW_UNDER_VOLTS")]
    public class LowUnderVoltage : IDeviceVariableExtension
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
            // The minimum is a fixed 24, which is also the lower bound of the clamp below.
            return 24M;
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
            // Kept if the mode is unknown or the backup-supply setting cannot be read.
            decimal systemValue = 1150;
            long mode = device.Mode.Value;
            if (mode == GT8ElevatorMode.OpenLoop || mode == GT8ElevatorMode.RfcA
                || mode == GT8ElevatorMode.RfcS)
            {
                var backUpSupplyMode = device.Menu(14).Parameter("BackUpSupplyModeEnable").Value;
                if (backUpSupplyMode.StatusOk)
                {
                    StandardUnderVoltage stdUnderVoltage = new StandardUnderVoltage();
                    // With backup supply enabled the limit is the standard under-voltage minimum
                    // divided by 1.1; for a 400 rating, 330 / 1.1 = 300.
                    if (backUpSupplyMode.AsBool)
                    {
                        systemValue = stdUnderVoltage.Minimum(device) / 1.1M;
                    }
                    else
                    {
                        systemValue = stdUnderVoltage.Minimum(device);
                    }

                    // Clamp keeps the result within 24..1150.
                    VariableCommon.Clamp(ref systemValue, 1150, 24);
                }
            }

            return systemValue;
        }

        #endregion
    }
}
