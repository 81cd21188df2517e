using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the Frequency variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_FREQ", DeviceVersion.Base)]
    public class Frequency : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Allows twice the speed-frequency reference maximum in either direction, bounded at
            // -1100.
            SpeedFrequencyReference speedFrequency = new SpeedFrequencyReference();
            decimal minRange = -(2 * speedFrequency.Maximum(device));
            minRange.Clamp(0, -1100);
            return minRange;
        }

        public decimal Maximum(IDevice device)
        {
            SpeedFrequencyReference speedFrequency = new SpeedFrequencyReference();
            // For example, a reference maximum of 550 gives 1100, which is also the bound.
            decimal maxRange = 2 * speedFrequency.Maximum(device);
            maxRange.Clamp(1100, 0);
            return maxRange;
        }
    }
}
