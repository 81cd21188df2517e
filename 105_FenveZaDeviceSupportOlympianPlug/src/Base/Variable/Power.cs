using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the Power variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POWER", DeviceVersion.Base)]
    public class Power : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // The range is symmetric, so regenerating power can reach minus the maximum.
            return -this.Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 9999.99M;
            AcVoltage acVoltage = new AcVoltage();
            DriveCurrent driveCurrent = new DriveCurrent();
            // Three-phase power in kW from the model voltage range and full-scale current: 1.73205
            // * 650 V * 100 A / 1000 ≈ 112.58.
            maxRange = 1.73205M * (acVoltage.Maximum(device) * driveCurrent.Maximum(device)) / 1000;
            maxRange.Clamp(9999.99M, 0);
            return maxRange;
        }
    }
}
