/*
 * Derives the limits of the HS negative reference clamp 2 variable, the motor 2 counterpart of
 * NegativeReferenceClamp1, from NegReferenceClampEnable, BipolarReferenceEnable and
 * M2MaxReferenceClamp. Minimum is -3000 when the enable is on, taken from
 * PositiveReferenceClamp.Maximum as for motor 1, and 0 when it is off. Maximum is 0 unless the
 * enable is off and bipolar reference is on, in which case it is M2MaxReferenceClamp. A null
 * device or any parameter that is missing or not Ok leaves the ±3000 default and logs a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmNegativeRefClamp2, 1, (int)Family.HS)]
    public class NegativeReferenceClamp2 : IDeviceVariableExtension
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
                // "does not exist" is also logged when the parameter is there but its status is
                // not Ok.
                Log.Warn("Parameter "+ nameof(LabelId.Parameter.Name.NegReferenceClampEnable) + " does not exist, cannot evaluate "+ LabelId.Variable.VmNegativeRefClamp2 + ", using default range");
            }
            MathsExtensions.Clamp(ref minimum, 0, -3000);
            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 3000;
            IParameter negReferenceClampEnable = device?.Parameter(nameof(LabelId.Parameter.Name.NegReferenceClampEnable));
            IParameter bipolarReferenceEnable = device?.Parameter(nameof(LabelId.Parameter.Name.BipolarReferenceEnable));
            IParameter m2MaxReferenceClamp = device?.Parameter(nameof(LabelId.Parameter.Name.M2MaxReferenceClamp));
            // SelectMotor2Parameters is not consulted here, so the motor 2 clamp is used whichever
            // motor is selected.
            if (negReferenceClampEnable != null && negReferenceClampEnable.Value.StatusOk && 
                bipolarReferenceEnable != null && bipolarReferenceEnable.Value.StatusOk &&
                m2MaxReferenceClamp != null && m2MaxReferenceClamp.Value.StatusOk)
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
                    // Example: enable off, bipolar on and M2MaxReferenceClamp 1200 give a range of
                    // 0 to 1200.
                    maximum = m2MaxReferenceClamp.Value.AsDecimal;
                }
            }
            else
            {
                Log.Warn("Parameter " + nameof(LabelId.Parameter.Name.NegReferenceClampEnable) + ", " + nameof(LabelId.Parameter.Name.BipolarReferenceEnable) + " or "+  nameof(LabelId.Parameter.Name.M2MaxReferenceClamp) + " does not exist, cannot evaluate "+ LabelId.Variable.VmNegativeRefClamp2 + ", using default range");
            }
            MathsExtensions.Clamp(ref maximum, 3000, 0);
            return maximum;
        }
    }
}
