/*
 * Computes a symmetric range for the reference variable, with Minimum being the negation of
 * Maximum. The maximum defaults to 599, and the limit passed to Clamp drops to 550 when
 * ControlMode is above 6. When negative reference clamping is on and both reference clamps are
 * readable, the maximum becomes the larger magnitude of MaxReferenceClamp and MinReferenceClamp.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using System;

    using FenveZa.Devices;
    using FenveZa.Extensions;
    using FenveZa.Parameters;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_REFERENCE", 3)]
    public class Reference : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // Each call recomputes Maximum, so both ends read the device parameters afresh.
            return -this.Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            // Set defaults (Used for BidirectionOnly and Servo mode)
            var max = new decimal(599);
            // Unlike max, upperLimit changes with ControlMode. In modes above 6 with no
            // clamp-derived value, max stays 599 while the upper bound passed to Clamp is 550.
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
                    Log.Warn("Parameter ControlMode does not exist, cannot VM_REFERENCE, using default range");
                }
            }

            // Get relevant parameters
            var negativeReferenceClampEnable = device?.Parameter("NegReferenceClampEnable");

            // With negative clamping off, or with NegReferenceClampEnable missing, the default
            // maximum is kept and no warning is logged.
            if (negativeReferenceClampEnable != null)
            {
                if (negativeReferenceClampEnable.Value.StatusOk)
                {
                    // Clamped negative reference
                    if (negativeReferenceClampEnable.Value.AsBool)
                    {
                        var maxReferenceClamp = device?.Parameter("MaxReferenceClamp");
                        var minReferenceClamp = device?.Parameter("MinReferenceClamp");

                        if (maxReferenceClamp != null && minReferenceClamp != null)
                        {
                            // If either clamp exists but is unreadable, max stays 599 without a
                            // warning.
                            if (maxReferenceClamp.Value.StatusOk)
                            {
                                if (minReferenceClamp.Value.StatusOk)
                                {
                                    // Taking the larger magnitude lets the symmetric range cover
                                    // both clamps; MaxReferenceClamp 50 with MinReferenceClamp -80
                                    // gives 80, so the range is -80 to 80.
                                    if (maxReferenceClamp.Value.AsDecimal >= Math.Abs(minReferenceClamp.Value.AsDecimal))
                                    {
                                        max = maxReferenceClamp.Value.AsDecimal;
                                    }
                                    else
                                    {
                                        max = Math.Abs(minReferenceClamp.Value.AsDecimal);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Log.Warn("Parameters MaxReferenceClamp or MinReferenceClamp do not exist, cannot evaluate VM_REFERENCE, using default range");
                        }
                    }
                }
                else
                {
                    Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_REFERENCE, using default range");
                }
            }

            // Clamp the range
            max.Clamp(
                upperLimit,
                0);

            return max;
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
