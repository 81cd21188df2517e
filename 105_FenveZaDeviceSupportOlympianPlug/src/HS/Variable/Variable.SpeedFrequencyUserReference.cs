/*
 * Computes the range of the HS user speed/frequency references. Maximum is simply
 * SpeedFrequencyReference.Maximum, while Minimum depends on NegReferenceClampEnable and
 * BipolarReferenceEnable together. With bipolar on, the minimum mirrors the maximum. With the
 * enable on and bipolar off it is 0, and with both off it is the selected motor's own min clamp
 * parameter. A null device, or an enable or bipolar parameter that is missing or not Ok, keeps 0
 * and logs a warning; the result then passes through MathsExtensions.Clamp with bounds 0 and
 * -3000.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmSpeedFreqUserRefs, 1, (int)Family.HS)]
    public class SpeedFrequencyUserReference : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        public decimal Minimum(IDevice device)
        {
            decimal minimum = 0;
            IParameter negReferenceClampEnable = device?.Parameter(nameof(LabelId.Parameter.Name.NegReferenceClampEnable));
            IParameter bipolarReferenceEnable = device?.Parameter(nameof(LabelId.Parameter.Name.BipolarReferenceEnable));
            if (negReferenceClampEnable != null && negReferenceClampEnable.Value.StatusOk &&
                bipolarReferenceEnable != null && bipolarReferenceEnable.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    if (bipolarReferenceEnable.Value.AsBool)
                    {
                        var speedFrequencyReference = new SpeedFrequencyReference();
                        // Example: bipolar on and a reference maximum of 1500 give a minimum of
                        // -1500, so the range is -1500 to 1500, the same whether the enable is on
                        // or off.
                        minimum = -speedFrequencyReference.Maximum(device);
                    }
                    else
                    {
                        // Enable on with bipolar off gives a range from 0 up to the reference
                        // maximum, for example 0 to 1500.
                        minimum = 0;
                    }
                }
                else
                {
                    if (bipolarReferenceEnable.Value.AsBool)
                    {
                        var speedFrequencyReference = new SpeedFrequencyReference();
                        minimum = -speedFrequencyReference.Maximum(device);
                    }
                    else
                    {
                        // SelectMotor2Parameters is read only in this branch. If it is missing or
                        // not Ok, motor 1's MinReferenceClamp is used without a warning.
                        IParameter selectMotor2Parameters = device?.Parameter(nameof(LabelId.Parameter.Name.SelectMotor2Parameters));
                        bool m2Selected = false;
                        if (selectMotor2Parameters != null && selectMotor2Parameters.Value.StatusOk)
                        {
                            if (selectMotor2Parameters.Value.AsBool)
                            {
                                m2Selected = true;
                            }
                        }
                        if (m2Selected)
                        {
                            IParameter m2MinReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.M2MinReferenceClamp));
                            if (m2MinReferenceClamp != null && m2MinReferenceClamp.Value.StatusOk)
                            {
                                minimum = m2MinReferenceClamp.Value.AsDecimal;
                            }
                            else
                            {
                                // The minimum stays at its starting value of 0 here.
                                Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.M2MinReferenceClamp) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqUserRefs + ", using default range");
                            }
                        }
                        else
                        {
                            IParameter minReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.MinReferenceClamp));
                            if (minReferenceClamp != null && minReferenceClamp.Value.StatusOk)
                            {
                                minimum = minReferenceClamp.Value.AsDecimal;
                            }
                            else
                            {
                                Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.MinReferenceClamp) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqUserRefs + ", using default range");
                            }
                        }
                    }
                }
            }
            else
            {
                Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.NegReferenceClampEnable) + " or " + nameof(LabelId.Parameter.Name.BipolarReferenceEnable) + " does not exist, cannot evaluate "+ LabelId.Variable.VmSpeedFreqUserRefs + ", using default range");
            }

            MathsExtensions.Clamp(ref minimum, 0, -3000);
            return minimum;
        }

        /// <summary>
        /// With both enables off, this is the selected motor's max clamp, so the range runs from
        /// that motor's min clamp to its max clamp.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            var speedFrequencyReference = new SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }
    }
}
