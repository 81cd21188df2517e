/*
 * Gives VM_POWER a range symmetric about zero, built from the AcVoltage and DriveCurrent maxima.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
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
            var acVoltageExtension = new AcVoltage();
            var driveCurrentExtension = new DriveCurrent();
            const decimal sqrt_3 = 1.73205m;
            // For example, a voltage maximum of 400 and a current maximum of 10 give 1.73205 *
            // 4000 / 1000 = 6.9282.
            var power = sqrt_3 * (acVoltageExtension.Maximum(device) * driveCurrentExtension.Maximum(device)) / 1000m;
            power.Clamp(99999.999m, 0);

            return power;
        }
    }


}
