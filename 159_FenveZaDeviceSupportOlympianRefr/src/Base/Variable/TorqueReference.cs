/*
 * Computes a symmetric torque reference range from UserCurrentMaxScale when ControlMode is 7 or
 * below, and a zero-width range above 7. Without both parameters the maximum defaults to 1000.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_TORQUE_REFERENCE", 3)]
    public class TorqueReference : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // The negated maximum is passed to Clamp with 0 as the upper and -1000 as the lower
            // bound; for example, a maximum of 150 gives -150.
            var min = -this.Maximum(device);
            min.Clamp(0, -1000);
            return min;
        }

        public decimal Maximum(IDevice device)
        {
            var max = new decimal(1000);

            // Get relevant parameters
            var controlMode = device?.Parameter("ControlMode");
            var userCurrentMaxScale = device?.Parameter("UserCurrentMaxScale");

            if (controlMode != null && userCurrentMaxScale != null)
            {
                if (controlMode.Value.StatusOk)
                {
                    if (userCurrentMaxScale.Value.StatusOk)
                    {
                        // Both parameters must be readable; if either is not, max keeps 1000 and
                        // no warning is logged. ControlMode 8 or above gives 0, so the range
                        // shrinks to just 0.
                        if (controlMode.Value.AsInt <= 7)
                        {
                            max = userCurrentMaxScale.Value.AsDecimal;
                        }
                        else
                        {
                            max = 0;
                        }
                    }
                }
            }
            else
            {
                Log.Warn("Parameter ControlMode or UserCurrentMaxScale does not exist to calculate VM_TORQUE_REFERENCE, using default range.");
            }

            // Clamp the range
            max.Clamp(
                1000,
                0);

            return max;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
