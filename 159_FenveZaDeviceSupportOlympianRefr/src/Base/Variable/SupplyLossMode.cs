/*
 * Gives the supply loss mode variable a range of 0 to 3, cut to 0 to 2 when ControlMode reads
 * above 6.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_MODE", 3)]
    public class SupplyLossMode : IDeviceVariableExtension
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
            // A missing ControlMode warns and keeps 3; an unreadable one keeps 3 silently.
            if (controlMode != null)
            {
                if (controlMode.Value.StatusOk)
                {
                    // Only RFC-A, RFC-S modes can use all techniques, vector control only CONTINUE_CONTROLLED_DECEL (Only!)
                    if (controlMode.Value.AsInt > 6)
                    {
                        rangeHigh = 2;
                    }
                }
            }
            else
            {
                Log.Warn("Parameter ControlMode does not exist to calculate VM_SUPPLY_LOSS_MODE, using default range.");
            }

            // Clamp the range
            rangeHigh.Clamp(3, 2);

            // The Clamp call before this gets 3 as the upper and 2 as the lower bound, the only
            // two maxima this method produces.
            return rangeHigh;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
