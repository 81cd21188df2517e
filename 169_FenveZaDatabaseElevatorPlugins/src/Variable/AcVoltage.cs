using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// AC Voltage
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE")]
    public class AcVoltage : IDeviceVariableExtension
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
            // The default matches the 400 case, so an unknown rating is treated as a 400 drive.
            decimal systemValue = 650M;

            // Ratings other than 200, 400, 575 and 690 keep the 650 default, the same as the 400
            // rating.
            switch (device.Model.Voltage)
            {
                case 200:
                    systemValue = 325M;
                    break;

                case 400:
                    systemValue = 650M;
                    break;

                case 575:
                    systemValue = 780;
                    break;

                case 690:
                    systemValue = 930;
                    break;
            }

            return systemValue;
        }

        #endregion
    }
}
