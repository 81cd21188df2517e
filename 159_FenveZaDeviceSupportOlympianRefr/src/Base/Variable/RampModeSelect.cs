/*
 * Gives the ramp mode selection variable a range of 0 to 3, reduced to 0 to 1 when ControlMode
 * reads above 7.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_RAMP_MODE_SELECT", 3)]
    public class RampModeSelect : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // Minimum always '0'
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // static range
            decimal rangeHigh = 3;

            // Get relevant parameter
            var controlMode = device?.Parameter("ControlMode");
            // A missing ControlMode logs a warning and keeps 3. One that exists but is unreadable
            // also keeps 3, without a warning.
            if (controlMode != null)
            {
                if (controlMode.Value.StatusOk)
                {
                    // Only RFC-A, RFC-S, Post Ramp Reference, Preset References are supported.
                    if (controlMode.Value.AsInt > 7)
                    {
                        // RampModeSelect = 'Post Ramp'
                        rangeHigh = 1;
                    }
                }
            }
            else
            {
                Log.Warn("Parameter ControlMode does not exist to calculate VM_RAMP_MODE_SELECT, using default range.");
            }

            // Clamp the range
            rangeHigh.Clamp(3, 1);

            // The Clamp call before this passes 3 as the upper and 1 as the lower bound, matching
            // the two values the maximum can take.
            return rangeHigh;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
