using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device DC Voltage level metering range. As this range depends on the drive rating, we need to get this from the drive.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_DC_VOLTAGE",
        family: 3)]
    public class DcVoltage : IDeviceVariableExtension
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
            // The default equals the 690 rating value and is kept for unlisted ratings, which are
            // logged.
            decimal maximum = 1190m;
            int deviceVoltage = device.Model.Voltage;
            // Frame sizes above 4 lower the limit for the 110/200 and 400 ratings: 415 instead of
            // 510, and 830 instead of 870.
            bool highRange = (device?.Model != null && device.Model.FrameSize > 4);
            switch (deviceVoltage)
            {
                case 110:
                case 200:
                    maximum = highRange ? 415m : 510m;
                    break;
                case 400:
                    maximum = highRange ? 830m : 870m;
                    break;
                case 575:
                    maximum = 990m;
                    break;
                case 690:
                    maximum = 1190m;
                    break;
                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_DC_VOLTAGE, using default range");
                    break;
            }
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
