using FenveZa.Devices;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.ID.Variable
{
    /// <summary>
    /// Gives the ID AC voltage set variable a range from 0 to a ceiling chosen by
    /// device.Model.Voltage: 240 for AcVoltageType.VoltageRange200 and 480 for VoltageRange400. Any
    /// other code logs a warning and keeps the 480 default, matching the 400 case.
    /// </summary>
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmAcVoltageSet, 1, new[] { 267, 266 })]
    public class AcVoltageSet : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 480;
            // device and device.Model must both be non-null, because they are read directly here.
            switch (device.Model.Voltage)
            {
                case (int)AcVoltageType.VoltageRange200:
                    maximum = 240;
                    break;
                case (int)AcVoltageType.VoltageRange400:
                    maximum = 480;
                    break;
                default:
                    Log.Warn("Voltage " +
                        device.Model.Voltage +
                        " not expected, cannot evaluate "+ LabelId.Variable.VmAcVoltageSet +", using default range");
                    break;
            }
            return maximum;
        }
    }
}
