using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device DC Voltage level setting range. As this range depends on the drive rating, we need to get this from the drive.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_DC_VOLTAGE_SET",
        family: 3)]
    public class DcVoltageSet : IDeviceVariableExtension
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
            // The default equals the 690 rating value; unlisted ratings are logged and keep it.
            decimal maximum = 1150m;
            int deviceVoltage = device.Model.Voltage;
            // Unlike DcVoltage, the limit here does not depend on frame size.
            switch (deviceVoltage)
            {
                case 110:
                case 200:
                    maximum = 400m;
                    break;
                case 400:
                    maximum = 800m;
                    break;
                case 575:
                    maximum = 955m;
                    break;
                case 690:
                    maximum = 1150m;
                    break;
                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_DC_VOLTAGE_SET, using default range");
                    break;
            }
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
