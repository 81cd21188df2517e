/*
 * Gives a DriveCurrent range that is symmetric about zero. Its magnitude is the device's
 * FullScaleCurrentKc value, or 9999.99 with a warning when that parameter is missing or
 * unreadable.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the DriveCurrent variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT", DeviceVersion.Base)]
    public class DriveCurrent : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Mirrors Maximum, so a FullScaleCurrentKc of 120 gives a range of -120 to 120; each
            // call repeats the parameter lookup.
            return -this.Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            // Fallback used when FullScaleCurrentKc is absent or its status is not OK.
            decimal maxRange = 9999.99M;
            if (device?.Parameter("FullScaleCurrentKc") is Parameters.IParameter fullScaleCurrent && fullScaleCurrent.Value.StatusOk)
            {
                maxRange = fullScaleCurrent.Value.AsDecimal;
            }
            else
            {
                Log.Warn("Parameter FullScaleCurrentKc does not exist, cannot evaluate VM_DRIVE_CURRENT, using default range");
            }

            maxRange.Clamp(9999.99M, 0);
            return maxRange;
        }
    }
}
