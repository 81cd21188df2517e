/*
 * Gives the range of negative reference clamp 2 with the same switch logic as clamp 1, except that
 * the upper limit with both switches off is M2MaxReferenceClamp. The minimum depends only on
 * NegReferenceClampEnable, not on any motor 2 parameter. Lookup or status failures keep the -550
 * and 550 defaults with a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the NegativeReferenceClamp2 variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP2", DeviceVersion.Base)]
    public class NegativeReferenceClamp2 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Default when NegReferenceClampEnable cannot be read.
            decimal minRange = -550;
            if (device?.Parameter("NegReferenceClampEnable") is Parameters.IParameter negReferenceClampEnable && negReferenceClampEnable.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    // If negative reference clamp is enabled use the positive reference clamp for min
                    var positiveReferenceClamp = new PositiveReferenceClamp();
                    // Gives -550, since PositiveReferenceClamp.Maximum is a constant 550 whatever
                    // the device.
                    minRange = -positiveReferenceClamp.Maximum(device);
                }
                else
                {
                    // With the negative clamp off, nothing below zero is allowed.
                    minRange = 0;
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate " + "VM_NEGATIVE_REF_CLAMP2" + ", using default range");
            }

            minRange.Clamp(0, -550);
            return minRange;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 550;
            // BipolarReferenceEnable and NegReferenceClampEnable are also read by clamp 1, so both
            // classes react to the same switches.
            if (device?.Parameter("NegReferenceClampEnable") is Parameters.IParameter negReferenceClampEnable
                && device?.Parameter("BipolarReferenceEnable") is Parameters.IParameter bipolarEnable
                && device?.Parameter("M2MaxReferenceClamp") is Parameters.IParameter m2maximumReferenceClamp)
            {
                // A lookup that succeeds but reads badly goes to the first warning, and a failed
                // lookup goes to the second; both keep 550.
                if (negReferenceClampEnable.Value.StatusOk
                    && bipolarEnable.Value.StatusOk
                    && m2maximumReferenceClamp.Value.StatusOk)
                {
                    // Either switch being on forces the maximum to 0; with the negative clamp on,
                    // the range is -550 to 0.
                    if (negReferenceClampEnable.Value.AsBool)
                    {
                        maxRange = 0;
                    }
                    else if (bipolarEnable.Value.AsBool)
                    {
                        maxRange = 0;
                    }
                    else
                    {
                        // For example, both switches off and an M2MaxReferenceClamp of 60 give the
                        // range 0 to 60.
                        maxRange = m2maximumReferenceClamp.Value.AsDecimal;
                    }
                }
                else
                {
                    Log.Warn("Parameter NegReferenceClampEnable, BipolarReferenceEnable or M2MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable, BipolarReferenceEnable or M2MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP2, using default range");
            }

            maxRange.Clamp(550, 0);
            return maxRange;
        }
    }
}
