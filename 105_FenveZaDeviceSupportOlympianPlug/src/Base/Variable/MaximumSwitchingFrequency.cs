using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the MaximumSwitchingFrequency variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_MAX_SWITCHING_FREQUENCY", DeviceVersion.Base)]
    public class MaximumSwitchingFrequency : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fixed range of 0 to 8; no device parameter is read.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 8;
        }
    }
}
