/*
 * Gives user current a symmetric range of plus and minus "UserCurrentMaxScale". If that parameter
 * is missing or not OK, it logs a warning and uses 1000. The value passes through
 * MathsExtensions.Clamp with bounds 1000 and zero before use.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// User current Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.UserCurrent"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT", 1)]
    public class UserCurrent : IDeviceVariableExtension
    {
        private static readonly Logger
            Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Minimum mirrors Maximum, so a scale of 12.5 gives a range of −12.5 to 12.5.
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            var maxCurrentValue = new decimal(1000);

            var userCurrentMaxScaleParam = device?.Parameter("UserCurrentMaxScale");
            // A null device reaches this check as a null parameter and takes the warning path.
            if (userCurrentMaxScaleParam != null && userCurrentMaxScaleParam.Value.StatusOk)
            {
                maxCurrentValue = userCurrentMaxScaleParam.Value.AsDecimal;
            }
            else
            {
                Log.Warn(
                    "Parameter UserCurrentMaxScale does not exist, cannot evaluate VM_USER_CURRENT, using default range");
            }

            // The parameter value and the default both go through the same clamp.
            MathsExtensions.Clamp(ref maxCurrentValue, new decimal(1000), decimal.Zero);
            return maxCurrentValue;
        }
    }
}
