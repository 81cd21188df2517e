/*
 * Gives the AcVoltageSet range. The minimum is 0, and the maximum is chosen from the model's rated
 * voltage; for 110, 200 and 400 V it also depends on whether the frame size is above 4. Unlisted
 * voltages keep the 765 default and log a warning.
 */
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the AcVoltageSet variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE_SET", DeviceVersion.Base)]
    public class AcVoltageSet : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 765;

            // A null device or model leaves isAbove4 false here, but the next line still reads
            // device.Model.Voltage and so needs both to be set.
            bool isAbove4 = device?.Model is IModel model && model.FrameSize > 4;
            int voltage = device.Model.Voltage;
            switch (voltage)
            {
                case 110:
                case 200:
                    // For example, a 200 V model of frame size 5 gets 265, and one of frame size 4
                    // gets 240.
                    maxRange = isAbove4 ? 265 : 240;
                    break;

                case 400:
                    maxRange = isAbove4 ? 530 : 480;
                    break;

                case 575:
                    maxRange = 635;
                    break;

                case 690:
                    maxRange = 765;
                    break;

                default:
                    Log.Warn("Voltage " + device.Model.Voltage.ToString() + " not expected, cannot evaluate VM_AC_VOLTAGE_SET, using default range");
                    break;
            }
            return maxRange;
        }
    }
}
