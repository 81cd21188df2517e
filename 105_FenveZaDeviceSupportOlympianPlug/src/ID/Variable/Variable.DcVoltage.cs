/*
 * Gives the ID DC voltage variable a range from 0 to a ceiling chosen by device.Model.Voltage: 440
 * for DcVoltageType.DcVoltageRange200 and 990 for DcVoltageRange400. Any other code logs a warning
 * and keeps the 990 default, the same as the 400 case.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.ID.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmDcVoltage, 1, new[] { 267, 266 })]
    public class DcVoltage : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 990;
            // This switch uses DcVoltageType, not AcVoltageType, to match the model's voltage
            // code, and needs a non-null device and Model.
            switch (device.Model.Voltage)
            {
                case (int)DcVoltageType.DcVoltageRange200:
                    maximum = 440;
                    break;
                case (int)DcVoltageType.DcVoltageRange400:
                    maximum = 990;
                    break;
                default:
                    Log.Warn("Voltage " +
                        device.Model.Voltage +
                        " not expected, cannot evaluate "+ LabelId.Variable.VmDcVoltage +", using default range");
                    break;
            }
            return maximum;
        }
    }
}
