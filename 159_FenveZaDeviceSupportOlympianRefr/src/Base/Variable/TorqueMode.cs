/*
 * Gives the torque mode variable a range of 0 to 5 that shrinks with ControlMode: above 6 the
 * maximum is 1, and exactly 8 leaves only 0.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_TORQUE_MODE", 3)]
    public class TorqueMode : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // Minimum always '0'
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // static range
            var rangeHigh = new decimal(5);

            // Get relevant parameter
            var controlMode = device?.Parameter("ControlMode");
            // A missing ControlMode warns and keeps 5; an unreadable ControlMode keeps 5 silently.
            if (controlMode != null)
            {
                if (controlMode.Value.StatusOk)
                {
                    // Only RFC-A, RFC-S modes can use all techniques, vector control only Ur_I (Only!)
                    if (controlMode.Value.AsInt > 6)
                    {
                        // So ControlMode 7 and 9 give a maximum of 1, 8 gives 0, and 6 or below
                        // keeps 5.
                        if (controlMode.Value.AsInt == 8)
                        {
                            rangeHigh = 0;
                        }
                        else
                        {
                            rangeHigh = 1;
                        }
                    }
                }
            }
            else
            {
                Log.Warn("Parameter ControlMode does not exist to calculate VM_TORQUE_MODE, using default range.");
            }

            // Clamp the range
            rangeHigh.Clamp(5, 0);

            // The earlier Clamp call passes 5 as the upper bound and 0 as the lower.
            return rangeHigh;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
