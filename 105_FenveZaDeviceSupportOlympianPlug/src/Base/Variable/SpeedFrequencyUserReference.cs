/*
 * Computes the user speed reference range. Maximum reuses SpeedFrequencyReference. Minimum depends
 * on two flags: with the bipolar reference on, it is the negated maximum whatever the negative
 * clamp is; with only negative clamping on, it is zero; with both off, it is the minimum clamp of
 * motor 1 or motor 2. Missing flags give zero with a warning, and the result is passed to
 * MathsExtensions.Clamp with bounds zero and −550.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// SPEED_FREQ_USER_REF Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.SpeedFrequencyUserReference"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS", 1)]
    public class SpeedFrequencyUserReference : IDeviceVariableExtension
    {
        private static readonly Logger
            Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Zero is the fallback for every warning path below.
            var minRefClampValue = decimal.Zero;

            var negRefClampParam = device?.Parameter("NegReferenceClampEnable");
            var biPolarRefClampParam = device?.Parameter("BipolarReferenceEnable");

            // Both flags must exist and read OK; if either fails, neither clamp is consulted.
            if (negRefClampParam != null && negRefClampParam.Value.StatusOk
                                         && biPolarRefClampParam != null && biPolarRefClampParam.Value.StatusOk)
            {
                if (negRefClampParam.Value.AsBool)
                {
                    if (biPolarRefClampParam.Value.AsBool)
                    {
                        var speedFrequencyReference = new SpeedFrequencyReference();
                        // With the bipolar reference on, the minimum mirrors the full maximum, so
                        // a maximum of 50 gives −50.
                        minRefClampValue = -speedFrequencyReference.Maximum(device);
                    }
                    else
                    {
                        // Negative clamping on with the bipolar reference off pins the minimum at
                        // zero.
                        minRefClampValue = decimal.Zero;
                    }
                }
                else
                {
                    if (biPolarRefClampParam.Value.AsBool)
                    {
                        var speedFrequencyReference = new SpeedFrequencyReference();
                        // This matches the case above: the bipolar reference decides the result
                        // whatever the negative clamp flag is.
                        minRefClampValue = -speedFrequencyReference.Maximum(device);
                    }
                    else
                    {
                        var selectMotor2ParametersParam = device?.Parameter("SelectMotor2Parameters");
                        var useMotor2Parameters = false;
                        // If "SelectMotor2Parameters" is missing, not OK or false, motor 1's
                        // minimum clamp is used.
                        if (selectMotor2ParametersParam != null && selectMotor2ParametersParam.Value.StatusOk)
                            if (selectMotor2ParametersParam.Value.AsBool)
                                useMotor2Parameters = true;

                        if (useMotor2Parameters)
                        {
                            var m2MinRefClampParam = device?.Parameter("M2MinReferenceClamp");
                            if (m2MinRefClampParam != null && m2MinRefClampParam.Value.StatusOk)
                            {
                                // The clamp value is taken unchanged; a motor 2 minimum clamp of
                                // −20 gives −20 before the final clamp.
                                minRefClampValue = m2MinRefClampParam.Value.AsDecimal;
                            }
                            else
                            {
                                Log.Warn(
                                    "Parameter M2MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                            }
                        }
                        else
                        {
                            var minRefClampParam = device?.Parameter("MinReferenceClamp");
                            if (minRefClampParam != null && minRefClampParam.Value.StatusOk)
                            {
                                minRefClampValue = minRefClampParam.Value.AsDecimal;
                            }
                            else
                            {
                                Log.Warn(
                                    "Parameter MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                            }
                        }
                    }
                }
            }
            else
            {
                Log.Warn(
                    "Parameter NegReferenceClampEnable or BipolarReferenceEnable does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
            }
            
            // The bounds here are zero and −550, the reverse sign of those used for the maximum.
            MathsExtensions.Clamp(ref minRefClampValue, decimal.Zero, new decimal(-550));
            return minRefClampValue;
        }

        public decimal Maximum(IDevice device)
        {
            var speedFrequencyReference = new SpeedFrequencyReference();
            // The upper bound is the same as the non-user reference, including its fallback of
            // 550.
            return speedFrequencyReference.Maximum(device);
        }
    }
}
