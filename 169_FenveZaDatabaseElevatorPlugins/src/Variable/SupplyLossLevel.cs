using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Supply Loss Level
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_LEVEL")]
    public class SupplyLossLevel : IDeviceVariableExtension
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
            decimal systemValue = 410;
            // Ratings other than 200, 400, 575 and 690 keep the 410 default, the same as the 400
            // rating.
            switch (device.Model.Voltage)
            {
                case 200:
                    systemValue = 205;
                    break;

                case 400:
                    systemValue = 410;
                    break;

                case 575:
                    systemValue = 540;
                    break;

                // The 575 and 690 ratings share the same minimum of 540.
                case 690:
                    systemValue = 540;
                    break;
            }

            decimal res = systemValue;
            return res;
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
            decimal systemValue = 0;
            DcVoltageSet dcVoltageSet = new DcVoltageSet();
            // The maximum equals the DC voltage set maximum, 800 for a 400 rating.
            systemValue = dcVoltageSet.Maximum(device);

            // Clamp keeps the result within 0..1150.
            VariableCommon.Clamp(ref systemValue, 1150, 0);
            return systemValue;
        }

        #endregion
    }
}
