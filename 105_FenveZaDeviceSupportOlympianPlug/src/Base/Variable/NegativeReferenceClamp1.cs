/*
 * Gives the range of negative reference clamp 1 from the negative-clamp and bipolar switches.
 * Minimum is the negated PositiveReferenceClamp maximum when the negative clamp is enabled, and 0
 * when it is disabled. Maximum is 0 when either switch is on, and MaxReferenceClamp otherwise.
 * Missing or unreadable parameters keep -550 and 550 and log a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the NegativeReferenceClamp1 variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP1", DeviceVersion.Base)]
    public class NegativeReferenceClamp1 : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Kept when NegReferenceClampEnable is absent or its status is not OK.
            decimal minRange = -550;
            if (device?.Parameter("NegReferenceClampEnable") is Parameters.IParameter negReferenceClampEnable && negReferenceClampEnable.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    // If negative reference clamp is enabled use the positive reference clamp for min
                    var positiveReferenceClamp = new PositiveReferenceClamp();
                    // PositiveReferenceClamp.Maximum returns a fixed 550, so this gives -550.
                    minRange = -positiveReferenceClamp.Maximum(device);
                }
                else
                {
                    // A disabled negative clamp pins the minimum to 0, so the range cannot go
                    // below zero.
                    minRange = 0;
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate " + "VM_NEGATIVE_REF_CLAMP1" + ", using default range");
            }

            minRange.Clamp(0, -550);
            return minRange;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 550;
            // All three lookups must succeed, and then all three statuses must be OK, before
            // either switch is read.
            if (device?.Parameter("NegReferenceClampEnable") is Parameters.IParameter negReferenceClampEnable
                && device?.Parameter("BipolarReferenceEnable") is Parameters.IParameter bipolarEnable
                && device?.Parameter("MaxReferenceClamp") is Parameters.IParameter maximumReferenceClamp)
            {
                if (negReferenceClampEnable.Value.StatusOk
                    && bipolarEnable.Value.StatusOk
                    && maximumReferenceClamp.Value.StatusOk)
                {
                    // An enabled negative clamp gives the range -550 to 0; a disabled negative
                    // clamp with bipolar on gives 0 to 0.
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
                        // Only with both switches off does the range become 0 to
                        // MaxReferenceClamp, for example 0 to 50.
                        maxRange = maximumReferenceClamp.Value.AsDecimal;
                    }
                }
                else
                {
                    Log.Warn("Parameter NegReferenceClampEnable, BipolarReferenceEnable or MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable, BipolarReferenceEnable or MaxReferenceClamp does not exist, cannot evaluate VM_NEGATIVE_REF_CLAMP1, using default range");
            }

            maxRange.Clamp(550, 0);
            return maxRange;
        }
    }
}
