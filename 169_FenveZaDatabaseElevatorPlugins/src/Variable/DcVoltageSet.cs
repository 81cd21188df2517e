using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// DC Voltage Set
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE_SET")]
    public class DcVoltageSet : IDeviceVariableExtension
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
            // The minimum is fixed at zero for every voltage rating.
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
            // Other limits divide or copy this value, so changing a case changes under-voltage and
            // supply-loss limits too.
            decimal systemValue = 800M;

            // Ratings other than 200, 400, 575 and 690 keep the 800 default, the same as the 400
            // rating.
            switch (device.Model.Voltage)
            {
                case 200:
                    systemValue = 400M;
                    break;

                case 400:
                    systemValue = 800M;
                    break;

                case 575:
                    systemValue = 955;
                    break;

                case 690:
                    systemValue = 1150;
                    break;
            }

            return systemValue;
        }

        #endregion
    }
}
