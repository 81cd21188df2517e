/*
 * Gives the DcVoltage range. The minimum is 0, and the maximum is picked by rated voltage, with
 * frame size changing it for 110, 200 and 400 V models. Unlisted voltages keep the 1190 default
 * and log a warning.
 */
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the DcVoltage variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE", DeviceVersion.Base)]
    public class DcVoltage : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 1190;

            // A null Model gives false here, yet the Voltage read below needs both device and
            // Model to be non-null.
            bool isAbove4 = device?.Model is IModel model && model.FrameSize > 4;
            int voltage = device.Model.Voltage;
            switch (voltage)
            {
                case 110:
                case 200:
                    // Larger frames get lower ceilings here and for 400 V: a 200 V model of frame
                    // size 6 gets 415, and one of frame size 3 gets 510.
                    maxRange = isAbove4 ? 415 : 510;
                    break;

                case 400:
                    maxRange = isAbove4 ? 830 : 870;
                    break;

                case 575:
                    maxRange = 990;
                    break;

                case 690:
                    maxRange = 1190;
                    break;

                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_DC_VOLTAGE, using default range");
                    break;
            }
            return maxRange;
        }
    }
}
