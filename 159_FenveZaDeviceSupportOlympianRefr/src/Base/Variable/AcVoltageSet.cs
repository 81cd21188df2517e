using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device AC Voltage level setting range. As this range depends on the drive rating, we need to get this from the drive.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_AC_VOLTAGE_SET",
        family: 3)]
    public class AcVoltageSet : IDeviceVariableExtension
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
            decimal maximum = 765m;
            int deviceVoltage = device.Model.Voltage;
            // Frame sizes above 4 raise the limit for the 110/200 and 400 ratings only. For
            // example, 400 gives 530 instead of 480.
            bool highRange = (device?.Model != null && device.Model.FrameSize > 4);
            switch (deviceVoltage)
            {
                case 110:
                case 200:
                    maximum = highRange ? 265m : 240m;
                    break;
                case 400:
                    maximum = highRange ? 530m : 480m;
                    break;
                case 575:
                    maximum = 635m;
                    break;
                case 690:
                    maximum = 765m;
                    break;
                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_AC_VOLTAGE_SET, using default range");
                    break;
            }
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
