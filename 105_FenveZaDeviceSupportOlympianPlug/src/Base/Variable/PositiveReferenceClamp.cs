using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the PositiveReferenceClamp variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP", DeviceVersion.Base)]
    public class PositiveReferenceClamp : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        /// <summary>
        /// Fixed at 550. The negative reference clamps take this as their lower limit, so changing
        /// it changes their ranges too.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 550;
            return maxRange;
        }
    }
}
