/*
 * Computes the range of the HS speed/frequency reference, which the frequency, unipolar and user
 * reference variables build on. Maximum picks the motor from SelectMotor2Parameters and then reads
 * that motor's clamp parameters. With NegReferenceClampEnable on, it takes the larger magnitude of
 * the max clamp and the min clamp; with it off, it takes just the max clamp. Minimum is the
 * negation of Maximum, so the range is centred on zero. Missing or non-Ok parameters, or a null
 * device, leave the default of 3000 and log a warning, and the result passes through
 * MathsExtensions.Clamp with 3000 and 0.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmSpeedFreqRef, 1, (int)Family.HS)]
    public class SpeedFrequencyReference : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        public decimal Minimum(IDevice device)
        {
            // Re-reads every parameter through Maximum, logging its warnings again when both
            // bounds are requested.
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 3000;
            IParameter negReferenceClampEnable = device?.Parameter(nameof(LabelId.Parameter.Name.NegReferenceClampEnable));
            IParameter selectMotor2Parameters = device?.Parameter(nameof(LabelId.Parameter.Name.SelectMotor2Parameters));
            bool m2Selected = false;
            // Motor 1 is assumed when SelectMotor2Parameters is missing or not Ok, and no warning
            // is logged for that case.
            if (selectMotor2Parameters != null && selectMotor2Parameters.Value.StatusOk)
            {
                if (selectMotor2Parameters.Value.AsBool)
                {
                    m2Selected = true;
                }
            }

            if (negReferenceClampEnable != null && negReferenceClampEnable.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    if (m2Selected)
                    {
                        IParameter m2MaxReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.M2MaxReferenceClamp));
                        IParameter m2MinReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.M2MinReferenceClamp));
                        if (m2MaxReferenceClamp != null && m2MaxReferenceClamp.Value.StatusOk &&
                            m2MinReferenceClamp != null && m2MinReferenceClamp.Value.StatusOk)
                        {
                            // The comparison is made on double values, but the chosen value is
                            // returned as decimal. Example: M2MaxReferenceClamp 1500 and
                            // M2MinReferenceClamp -2000 give 2000, so the range becomes -2000 to
                            // 2000. On a tie the absolute minimum is taken.
                            maximum = m2MaxReferenceClamp.Value.AsDouble > Math.Abs(m2MinReferenceClamp.Value.AsDouble) ? m2MaxReferenceClamp.Value.AsDecimal : Math.Abs(m2MinReferenceClamp.Value.AsDecimal);
                        }
                        else
                        {
                            Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.M2MaxReferenceClamp) + " or " + nameof(LabelId.Parameter.Name.M2MinReferenceClamp) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqRef + ", using default range");
                        }
                    }
                    else
                    {
                        IParameter maxReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.MaxReferenceClamp));
                        IParameter minReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.MinReferenceClamp));
                        if (maxReferenceClamp != null && maxReferenceClamp.Value.StatusOk &&
                            minReferenceClamp != null && minReferenceClamp.Value.StatusOk)
                        {
                            // Same rule for motor 1: MaxReferenceClamp 1000 with MinReferenceClamp
                            // -400 gives 1000.
                            maximum = maxReferenceClamp.Value.AsDouble > Math.Abs(minReferenceClamp.Value.AsDouble) ? maxReferenceClamp.Value.AsDecimal : Math.Abs(minReferenceClamp.Value.AsDecimal);
                        }
                        else
                        {
                            Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.MaxReferenceClamp) + " or " + nameof(LabelId.Parameter.Name.MinReferenceClamp)+ " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqRef + ", using default range");
                        }
                    }
                }
                else
                {
                    // With the enable off only the selected motor's max clamp counts, and the min
                    // clamp is not read.
                    if (m2Selected)
                    {
                        IParameter m2MaxReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.M2MaxReferenceClamp));
                        if (m2MaxReferenceClamp != null && m2MaxReferenceClamp.Value.StatusOk)
                        {
                            maximum = m2MaxReferenceClamp.Value.AsDecimal;
                        }
                        else
                        {
                            Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.M2MaxReferenceClamp) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqRef + ", using default range");
                        }
                    }
                    else
                    {
                        IParameter maxReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.MaxReferenceClamp));
                        if (maxReferenceClamp != null && maxReferenceClamp.Value.StatusOk)
                        {
                            maximum = maxReferenceClamp.Value.AsDecimal;
                        }
                        else
                        {
                            Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.MaxReferenceClamp) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqRef + ", using default range");
                        }
                    }
                }
            }
            else
            {
                // With no readable enable, the motor selection made above has no effect on the
                // result.
                Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.NegReferenceClampEnable) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqRef + ", using default range");
            }

            Extensions.MathsExtensions.Clamp(ref maximum, 3000, 0);
            return maximum;
        }
    }
}
