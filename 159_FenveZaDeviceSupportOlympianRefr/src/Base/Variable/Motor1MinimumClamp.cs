/*
 * Computes the range of the motor 1 minimum clamp variable from the control mode and the negative
 * reference and bipolar settings. The outer limit is ±599, narrowed to ±550 when ControlMode is
 * above 6. The minimum is 0 unless negative reference clamping is on; then it mirrors the maximum
 * of the MaximumClamp variable. The maximum follows MaxReferenceClamp when negative clamping and
 * bipolar reference are both off, and is 0 when either is on.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;
    using FenveZa.Extensions;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_MOTOR_1_MINIMUM_CLAMP", 3)]
    public class Motor1MinimumClamp : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // The default of 0 keeps the minimum at zero unless NegReferenceClampEnable is
            // present, readable and true.
            var min = default(decimal);

            // Lower end of possible range
            var lowerLimit = new decimal(-599);

            // Get relevant parameter
            var controlMode = device?.Parameter("ControlMode");

            // Use the relevant parameter
            if (controlMode != null)
            {
                if (controlMode.Value.StatusOk)
                {
                    // Fixed-V/f control
                    if (controlMode.Value > 6)
                    {
                        // ControlMode values above 6 narrow the lower limit from -599 to -550. An
                        // unreadable ControlMode keeps -599 and logs a warning, while a missing
                        // one keeps it silently.
                        lowerLimit = new decimal(-550);
                    }
                }
                else
                {
                    Log.Warn(
                        "Parameter ControlMode does not exist, cannot VM_MOTOR_1_MINIMUM_CLAMP, using default range");
                }
            }

            // Get relevant parameters
            var negativeReferenceClampEnable = device?.Parameter("NegReferenceClampEnable");

            if (negativeReferenceClampEnable != null)
            {
                if (negativeReferenceClampEnable.Value.StatusOk)
                {
                    // NegativeReferenceClampEnable enabled
                    if (negativeReferenceClampEnable.Value.AsBool)
                    {
                        MaximumClamp maximumClamp = new MaximumClamp();
                        // Negating MaximumClamp's maximum makes the range symmetric; for example,
                        // a maximum of 300 gives a minimum of -300.
                        min = -maximumClamp.Maximum(device);
                    }
                }
                else
                {
                    Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_MOTOR_1_MINIMUM_CLAMP, using default range");
                }
            }

            // Clamp receives 0 as the upper bound and the mode-dependent negative limit as the
            // lower.
            min.Clamp(0, lowerLimit);
            return min;
        }

        public decimal Maximum(IDevice device)
        {
            // Set defaults (Used for BidirectionOnly and Servo mode)
            var max = new decimal(599);
            // upperLimit drops to 550 only for ControlMode above 6. max starts at the same 599,
            // which is returned when NegReferenceClampEnable or BipolarReferenceEnable exists but
            // is unreadable.
            var upperLimit = max;

            // Get relevant parameters
            var controlMode = device?.Parameter("ControlMode");

            if (controlMode != null)
            {
                if (controlMode.Value.StatusOk)
                {
                    // Fixed-V/f control
                    if (controlMode.Value > 6)
                    {
                        upperLimit = new decimal(550);
                    }
                }
                else
                {
                    Log.Warn("Parameter ControlMode does not exist, cannot VM_MOTOR_1_MINIMUM_CLAMP, using default range");
                }
            }

            // Get relevant parameters
            var negativeReferenceClampEnable = device?.Parameter("NegReferenceClampEnable");
            var bipolarReferenceEnable = device?.Parameter("BipolarReferenceEnable");

            // Use the relevant parameter
            if (negativeReferenceClampEnable != null && bipolarReferenceEnable != null)
            {
                if (negativeReferenceClampEnable.Value.StatusOk)
                {
                    if (bipolarReferenceEnable.Value.StatusOk)
                    {
                        // Neither NegativeReferenceClampEnable nor BipolarReferenceEnable enabled
                        if (!negativeReferenceClampEnable.Value.AsBool && !bipolarReferenceEnable.Value.AsBool)
                        {
                            var maxReferenceClamp = device?.Parameter("MaxReferenceClamp");
                            if (maxReferenceClamp != null)
                            {
                                if (maxReferenceClamp.Value.StatusOk)
                                {
                                    // Only when both flags are false does the maximum come from
                                    // MaxReferenceClamp, for example 50. An unreadable or missing
                                    // clamp leaves 599.
                                    max = maxReferenceClamp.Value.AsDecimal;
                                }
                                else
                                {
                                    Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_MOTOR_1_MINIMUM_CLAMP, using default range");
                                }
                            }
                        }
                        else
                        {
                            // If either flag is set, the maximum is 0, so this variable cannot be
                            // positive.
                            max = 0.0m;
                        }
                    }
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable does not exist, cannot evaluate VM_MOTOR_1_MINIMUM_CLAMP, using default range");
            }

            // Clamp receives the mode-dependent upper limit first and 0 second.
            max.Clamp(upperLimit, 0);
            return max;
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    }
}
