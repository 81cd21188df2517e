/*
 * Bounds the rated current variable from 0 to the device's MaxRatedCurrent, falling back to
 * 9999.99 when that parameter is missing or unreadable. Only a missing parameter logs a warning.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;
    using FenveZa.Parameters;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT", 3)]
    public class RatedCurrent : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // Limit
            decimal max = 9999.99m;

            IParameter maxRatedCurrent = device?.Parameter("MaxRatedCurrent");
            if (maxRatedCurrent != null)
            {
                if (maxRatedCurrent.Value.StatusOk)
                {
                    max = maxRatedCurrent.Value.AsDecimal;
                }
            }
            else
            {
                Log.Warn("Parameter MaxRatedCurrent does not exist, cannot evaluate VM_RATED_CURRENT, using default range");
            }

            // Clamp receives 9999.99 as the upper bound and 0 as the lower, the same limits as the
            // fallback.
            max.Clamp(9999.99m, 0);
            return max;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
