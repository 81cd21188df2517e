/*
 * Computes the symmetric range of the speed/frequency reference variable, with Minimum being the
 * negated Maximum. Maximum starts at 550 and replaces it with a reference clamp from motor 1 or
 * motor 2, depending on "SelectMotor2Parameters". With negative clamping enabled, it takes the
 * larger of the maximum clamp and the absolute minimum clamp. Without it, it uses the maximum
 * clamp alone. A missing or non-OK parameter logs a warning and keeps 550. The result is always
 * passed through MathsExtensions.Clamp with bounds 550 and zero. Several other variable plugins
 * create an instance of this class to reuse Maximum.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using System;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// SPEED_FREQ_REF Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.SpeedFrequencyReference"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF", 1)]
    public class SpeedFrequencyReference : IDeviceVariableExtension
    {
        private static readonly Logger
            Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            var maxRefClampValue = new decimal(550);
            // A null device gives null parameters, which leads to the warning path and the default
            // of 550.
            var negRefClampParam = device?.Parameter("NegReferenceClampEnable");
            var selectMotor2ParametersParam = device?.Parameter("SelectMotor2Parameters");
            var useMotor2Parameters = false;

            // If "SelectMotor2Parameters" is missing, not OK or false, the motor 1 clamps are
            // used.
            if (selectMotor2ParametersParam != null && selectMotor2ParametersParam.Value.StatusOk)
                if (selectMotor2ParametersParam.Value.AsBool)
                    useMotor2Parameters = true;

            // If this flag is missing or not OK, neither motor's clamps are read, whatever motor
            // is selected.
            if (negRefClampParam != null && negRefClampParam.Value.StatusOk)
            {
                if (negRefClampParam.Value.AsBool)
                {
                    if (useMotor2Parameters)
                    {
                        var m2MaxRefClampParam = device?.Parameter("M2MaxReferenceClamp");
                        var m2MinRefClampParam = device?.Parameter("M2MinReferenceClamp");
                        if (m2MaxRefClampParam != null && m2MaxRefClampParam.Value.StatusOk
                            && m2MinRefClampParam != null && m2MinRefClampParam.Value.StatusOk)
                        {
                            // The comparison is done in double and the chosen value is returned as
                            // decimal; with max 50 and min −60, 50 > 60 is false, so the result is
                            // 60.
                            maxRefClampValue = (m2MaxRefClampParam.Value.AsDouble) >
                                               Math.Abs(m2MinRefClampParam.Value.AsDouble)
                                ? m2MaxRefClampParam.Value.AsDecimal
                                : Math.Abs(m2MinRefClampParam.Value.AsDecimal);
                        }
                        else
                        {
                            // Both motor 2 clamps must be present and OK; if either is not, 550 is
                            // kept.
                            Log.Warn(
                                "Parameter M2MaxReferenceClamp or M2MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                        }
                    }
                    else
                    {
                        var maxRefClampParam = device?.Parameter("MaxReferenceClamp");
                        var minRefClampParam = device?.Parameter("MinReferenceClamp");
                        if (maxRefClampParam != null && maxRefClampParam.Value.StatusOk
                            && minRefClampParam != null && minRefClampParam.Value.StatusOk)
                        {
                            // The same rule is applied to the motor 1 clamps.
                            maxRefClampValue = (maxRefClampParam.Value.AsDouble) > Math.Abs(minRefClampParam.Value.AsDouble)
                                ? maxRefClampParam.Value.AsDecimal
                                : Math.Abs(minRefClampParam.Value.AsDecimal);
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter MaxReferenceClamp or MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                        }
                    }
                }
                else
                {
                    if (useMotor2Parameters)
                    {
                        var maxRefClampParam = device?.Parameter("M2MaxReferenceClamp");
                        if (maxRefClampParam != null && maxRefClampParam.Value.StatusOk)
                        {
                            // With negative clamping off, the minimum clamp is not read at all.
                            maxRefClampValue = maxRefClampParam.Value.AsDecimal;
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                        }
                    }
                    else
                    {
                        var maxRefClampParam = device?.Parameter("MaxReferenceClamp");
                        if (maxRefClampParam != null && maxRefClampParam.Value.StatusOk)
                        {
                            maxRefClampValue = maxRefClampParam.Value.AsDecimal;
                        }
                        else
                        {
                            Log.Warn(
                                "Parameter MaxReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
                        }
                    }
                }
            }
            else
            {
                Log.Warn(
                    "Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
            }

            // The default and every clamp-derived value pass through the same
            // MathsExtensions.Clamp call before being returned.
            MathsExtensions.Clamp(ref maxRefClampValue, new decimal(550), decimal.Zero);
            return maxRefClampValue;
        }
    }
}
