/*
 * Gives the ID DC voltage set variable a range from 0 to a ceiling chosen by device.Model.Voltage:
 * 415 for DcVoltageType.DcVoltageRange200 and 900 for DcVoltageRange400. Any other code logs a
 * warning and keeps the 900 default, the same as the 400 case.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.ID.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmDcVoltageSet, 1, new[] { 267, 266 })]
    public class DcVoltageSet : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 900;
            // device and device.Model are read without a null check, so the caller must supply
            // both.
            switch (device.Model.Voltage)
            {
                case (int)DcVoltageType.DcVoltageRange200:
                    maximum = 415;
                    break;
                case (int)DcVoltageType.DcVoltageRange400:
                    maximum = 900;
                    break;
                default:
                    Log.Warn("Voltage " +
                        device.Model.Voltage +
                        " not expected, cannot evaluate "+ LabelId.Variable.VmDcVoltageSet +", using default range");
                    break;
            }
            return maximum;
        }
    }
}
