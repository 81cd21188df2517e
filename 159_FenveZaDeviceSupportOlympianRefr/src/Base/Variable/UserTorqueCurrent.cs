/*
 * Bounds the user torque current variable symmetrically at ±UserCurrentMaxScale, falling back to
 * ±1000 when the parameter is missing or unreadable.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;
    using FenveZa.Parameters;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_USER_TORQUE_CURRENT", 3)]
    public class UserTorqueCurrent : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -this.Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            // Limit
            var max = new decimal(1000);

            // Get relevant parameter
            IParameter userCurrentMaxScale = device?.Parameter("UserCurrentMaxScale");
            // Only a missing parameter logs a warning; an unreadable one keeps 1000 silently.
            if (userCurrentMaxScale != null)
            {
                if (userCurrentMaxScale.Value.StatusOk)
                {
                    max = userCurrentMaxScale.Value.AsDecimal;
                }
            }
            else
            {
                Log.Warn("Parameter UserCurrentMaxScale does not exist, cannot evaluate VM_USER_TORQUE_CURRENT, using default range");
            }

            // Clamp gets 1000 as the upper and 0 as the lower bound. Minimum negates the result,
            // so 200 gives a range of -200 to 200.
            max.Clamp(1000, 0);
            return max;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
