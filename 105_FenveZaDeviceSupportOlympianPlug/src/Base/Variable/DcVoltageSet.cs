/*
 * Gives the DcVoltageSet range. The minimum is 0, and the maximum is picked from the model's rated
 * voltage; unlisted voltages keep 1150 and log a warning.
 */
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the DcVoltageSet variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE_SET", DeviceVersion.Base)]
    public class DcVoltageSet : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // 1150 is also the 690 V result, so unknown voltages get the top of the table.
            decimal maxRange = 1150;

            bool isAbove4 = device?.Model is IModel model && model.FrameSize > 4;
            // Reads device.Model without a null check, so the caller must supply a device with a
            // model.
            int voltage = device.Model.Voltage;
            switch (voltage)
            {
                case 110:
                case 200:
                    // Twice the base figure: 110 or 200 V models get 400, and 400 V models get 800
                    // below.
                    maxRange = 2 * (isAbove4 ? 200 : 200);
                    break;

                case 400:
                    maxRange = 2 * (isAbove4 ? 400 : 400);
                    break;

                case 575:
                    maxRange = 955;
                    break;

                case 690:
                    maxRange = 1150;
                    break;

                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_DC_VOLTAGE_SET, using default range");
                    break;
            }
            return maxRange;
        }
    }
}
