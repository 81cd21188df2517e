/*
 * Gives the AcVoltage range for a device. The minimum is fixed at 0, and the maximum is looked up
 * from the model's rated voltage. Known voltages map to fixed ceilings, and any other voltage
 * falls back to 930 with a warning.
 */
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the AcVoltage variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE", DeviceVersion.Base)]
    public class AcVoltage : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // 930 is both the fallback for unlisted voltages and the 690 V value, so an unknown
            // model gets the widest range in the table.
            decimal maxRange = 930;

            // Reads device and its Model without a null check, so the caller must supply both.
            int voltage = device.Model.Voltage;
            switch (voltage)
            {
                case 110:
                case 200:
                    maxRange = 325;
                    break;

                case 400:
                    maxRange = 650;
                    break;

                case 575:
                    maxRange = 780;
                    break;

                case 690:
                    maxRange = 930;
                    break;

                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_AC_VOLTAGE, using default range");
                    break;
            }
            return maxRange;
        }
    }
}
