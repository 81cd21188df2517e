/*
 * Gives VM_POWER a symmetric range. The ceiling multiplies the AcVoltage and DriveCurrent maxima,
 * and Minimum is its negation.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Menus;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_POWER")]
    public class Power : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
			decimal driveApparentPowerMaximum;
            
            AcVoltage acVoltage = new AcVoltage();
            DriveCurrent driveCurrent = new DriveCurrent();
            
            // new decimal(173205, 0, 0, false, 5) is 1.73205. A 400 model (650) with a current
            // maximum of 10 gives 1.73205 * 6500 / 1000 = 11.258325.
            driveApparentPowerMaximum = new decimal(173205, 0, 0, false, 5) * (acVoltage.Maximum(device) * driveCurrent.Maximum(device)) / new decimal(1000);

            VariableCommon.Clamp(ref driveApparentPowerMaximum, new decimal(99999999, 0, 0, false, 3), 0.0M);

            return driveApparentPowerMaximum;
        }
    }
}
