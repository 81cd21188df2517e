/*
 * Gives torque current a symmetric range, with Minimum being the negated Maximum. Maximum
 * delegates to the motor 2 or motor 1 current limit variable according to
 * "SelectMotor2Parameters". If that flag is missing or not OK, it logs a warning and keeps 1000.
 * The result always passes through MathsExtensions.Clamp with bounds 1000 and zero.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// Torque current Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.TorqueCurrent"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT", 1)]
    public class TorqueCurrent : IDeviceVariableExtension
    {
        private static readonly Logger
            Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            var maxCurrentLimitValue = new decimal(1000);

            var selectMotor2ParametersParam = device?.Parameter("SelectMotor2Parameters");
            // If the flag is missing or not OK, neither current limit variable is consulted.
            if (selectMotor2ParametersParam != null && selectMotor2ParametersParam.Value.StatusOk)
            {
                var useMotor2Parameters = false;
                if (selectMotor2ParametersParam.Value.AsBool)
                    useMotor2Parameters = true;

                // The flag true selects Motor2CurrentLimit and false selects Motor1CurrentLimit;
                // each call creates a fresh instance.
                if (useMotor2Parameters)
                {
                    var motor2CurrentLimit = new Motor2CurrentLimit();
                    maxCurrentLimitValue = motor2CurrentLimit.Maximum(device);
                }
                else
                {
                    var motor1CurrentLimit = new Motor1CurrentLimit();
                    maxCurrentLimitValue = motor1CurrentLimit.Maximum(device);
                }
            }
            else
            {
                Log.Warn(
                    "Parameter SelectMotor2Parameters does not exist, cannot evaluate VM_TORQUE_CURRENT, using default range");
            }

            // The clamp applies to both the delegated limits and the default.
            MathsExtensions.Clamp(ref maxCurrentLimitValue, new decimal(1000), decimal.Zero);
            return maxCurrentLimitValue;
        }
    }
}
