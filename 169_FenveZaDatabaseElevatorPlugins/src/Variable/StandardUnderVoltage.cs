using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Standard Under Voltage
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_STD_UNDER_VOLTS")]
    public class StandardUnderVoltage : IDeviceVariableExtension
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
            decimal systemValue = 330;
            // Ratings other than 200, 400, 575 and 690 keep the 330 default, the same as the 400
            // rating.
            switch (device.Model.Voltage)
            {
                case 200:
                    systemValue = 175;
                    break;

                case 400:
                    systemValue = 330;
                    break;

                case 575:
                    systemValue = 435;
                    break;

                // The 575 and 690 ratings share the same minimum of 435.
                case 690:
                    systemValue = 435;
                    break;
            }

            return systemValue;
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
            // The DC voltage set maximum over 1.1; for a 400 rating, 800 / 1.1 is about 727.27.
            systemValue = dcVoltageSet.Maximum(device) / 1.1M;

            // Clamp keeps the result within 0..1150.
            VariableCommon.Clamp(ref systemValue, 1150, 0);
            return systemValue;
        }

        #endregion
    }
}
