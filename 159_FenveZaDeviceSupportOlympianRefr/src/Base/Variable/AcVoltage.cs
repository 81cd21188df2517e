using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device AC Voltage level metering range. As this range depends on the drive rating, we need to get this from the drive.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_AC_VOLTAGE",
        family: 3)]
    public class AcVoltage : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #region IDeviceVariableExtension

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="device">This argument is not required for this variable</param>
        /// <returns>The minimum value</returns>
        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // The default equals the 690 rating value and is kept for any rating not listed.
            decimal maximum = 930m;
            int deviceVoltage = device.Model.Voltage; 
            switch (deviceVoltage)
            {
                // Ratings 110 and 200 share one range.
                case 110:
                case 200:
                    maximum = 325m;
                    break;
                case 400:
                    maximum = 650m;
                    break;
                case 575:
                    maximum = 780m;
                    break;
                case 690:
                    maximum = 930m;
                    break;
                // An unlisted rating is logged and keeps the 930 default.
                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_AC_VOLTAGE, using default range");
                    break;
            }
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
