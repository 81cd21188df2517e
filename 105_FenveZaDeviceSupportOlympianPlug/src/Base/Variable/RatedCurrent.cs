using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the RatedCurrent variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT", DeviceVersion.Base)]
    public class RatedCurrent : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        /// <summary>
        /// The upper limit is MaxRatedCurrent when it is readable, and 9999.99 otherwise. The lower
        /// limit is always 0.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 9999.99M;
            if (device?.Parameter("MaxRatedCurrent") is Parameters.IParameter maxRatedCurrent && maxRatedCurrent.Value.StatusOk)
            {
                maxRange = maxRatedCurrent.Value.AsDecimal;
            }
            else
            {
                Log.Warn("Parameter MaxRatedCurrent does not exist, cannot evaluate VM_RATED_CURRENT, using default range");
            }

            maxRange.Clamp(9999.99M, 0);
            return maxRange;
        }
    }
}
