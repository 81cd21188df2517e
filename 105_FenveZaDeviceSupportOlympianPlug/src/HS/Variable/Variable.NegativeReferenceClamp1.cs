/*
 * Derives the limits of the HS negative reference clamp 1 variable from NegReferenceClampEnable,
 * BipolarReferenceEnable and MaxReferenceClamp. With the enable on, the range is -3000 (the
 * negated PositiveReferenceClamp.Maximum) to 0. With it off, the minimum is 0 and the maximum is
 * MaxReferenceClamp if bipolar reference is on, or 0 if it is not. A null device, a missing
 * parameter or a value whose status is not Ok keeps the default bound of -3000 or 3000 and logs a
 * warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmNegativeRefClamp1, 1, (int)Family.HS)]
    public class NegativeReferenceClamp1 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        public decimal Minimum(IDevice device)
        {
            decimal minimum = -3000;
            if (device?.Parameter(nameof(LabelId.Parameter.Name.NegReferenceClampEnable)) is IParameter negReferenceClampEnable && negReferenceClampEnable.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    var positiveReferenceClamp = new PositiveReferenceClamp();
                    minimum = -positiveReferenceClamp.Maximum(device);
                }
                else
                {
                    minimum = 0;
                }
            }
            else
            {
                // This warning says "does not exist" even when the parameter is present but its
                // value status is not Ok.
                Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.NegReferenceClampEnable) + " does not exist, cannot evaluate "+ LabelId.Variable.VmNegativeRefClamp1 + ", using default range");
            }
            MathsExtensions.Clamp(ref minimum, 0, -3000);
            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 3000;
            IParameter negReferenceClampEnable = device?.Parameter(nameof(LabelId.Parameter.Name.NegReferenceClampEnable));
            IParameter bipolarReferenceEnable = device?.Parameter(nameof(LabelId.Parameter.Name.BipolarReferenceEnable));
            IParameter maxReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.MaxReferenceClamp));
            // All three parameters must be readable, even in the case where the enable alone
            // decides the result as 0.
            if (negReferenceClampEnable != null && negReferenceClampEnable.Value.StatusOk &&
                bipolarReferenceEnable != null && bipolarReferenceEnable.Value.StatusOk &&
                maxReferenceClamp != null && maxReferenceClamp.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    maximum = 0;
                }
                else if (!bipolarReferenceEnable.Value.AsBool)
                {
                    maximum = 0;
                }
                else
                {
                    // Example: enable off, bipolar on and MaxReferenceClamp 1500 give a maximum of
                    // 1500, so with the minimum of 0 the range is 0 to 1500.
                    maximum = maxReferenceClamp.Value.AsDecimal;
                }
            }
            else
            {
                Log.Warn("Parameter " + nameof(LabelId.Parameter.Name.NegReferenceClampEnable) + ", " + nameof(LabelId.Parameter.Name.BipolarReferenceEnable) + " or " + nameof(LabelId.Parameter.Name.MaxReferenceClamp) + " does not exist, cannot evaluate " + LabelId.Variable.VmNegativeRefClamp1 + ", using default range");
            }
            MathsExtensions.Clamp(ref maximum, 3000, 0);
            return maximum;
        }
    }
}
