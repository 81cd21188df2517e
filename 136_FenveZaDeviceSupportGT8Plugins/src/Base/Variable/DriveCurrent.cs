/*
 * Derives a symmetric range for VM_DRIVE_CURRENT from the FullScaleCurrentKc parameter, with
 * 99999.999 as the fallback magnitude. Minimum negates Maximum, so both bounds come from the same
 * parameter.
 */
using NLog;
using FenveZa.Devices;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT", 0)]
    public class DriveCurrent : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Example: a FullScaleCurrentKc of 12.5 gives a range of -12.5 to 12.5.
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 99999.999m;

            var param = device?.Parameter("FullScaleCurrentKc");
            if (param != null && param.Value.StatusOk)
            {
                maximum = param.Value.AsDecimal;
                maximum.Clamp(99999.999m, 0);
            }
            else
            {
                // This branch also covers a null device or a non-OK status.
                Log.Warn("Parameter FullScaleCurrentKc does not exist, cannot evaluate VM_DRIVE_CURRENT, using default range");
            }
            return maximum;
        }
    }
}
