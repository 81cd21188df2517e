/*
 * Computes signed lower and upper limits for VM_AMC_POSITION_CAM from device parameters, falling
 * back to half the Int32 range. Minimum and Maximum follow the same path. Each reads
 * AmcAutoRollOverLimit, then AmcAutoResolutionScaling, and changes the default only when both
 * report an OK status and the scaling is at least 1. A zero roll-over limit divides the default by
 * the scaling. A nonzero limit replaces the default with a window that stops one count short of
 * the limit on each side.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_POSITION_CAM", 0)]
    internal class AmcPositionCam : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // Integer division runs before the conversion to decimal, so the default is exactly
            // -1073741824.
            decimal minimum = Int32.MinValue / 2;

            var rollOverLimit = device?.Parameter("AmcAutoRollOverLimit");

            if (rollOverLimit != null && rollOverLimit.Value.StatusOk)
            {
                var scalingParam = device?.Parameter("AmcAutoResolutionScaling");

                if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
                {
                    if (rollOverLimit.Value.AsInt == 0)
                    {
                        // The scaling is at least 1 here, so this never divides by zero and can
                        // only shrink the magnitude. With scaling 1000, the result is
                        // -1073741.824.
                        minimum /= scalingParam.Value.AsDecimal;
                    }
                    else
                    {
                        // Example: a roll-over limit of 3600 gives -3599, which mirrors the 3599
                        // returned by Maximum.
                        minimum = -rollOverLimit.Value.AsDecimal + 1;
                    }
                }
                else
                {
                    // This branch is also reached when the parameter exists but its status is not
                    // OK or its value is below 1.
                    Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION_CAM, using default range");
                }
            }
            else
            {
                // A null device also lands here, because the null-conditional call yields null.
                Log.Warn("Parameter AmcAutoRollOverLimit does not exist, cannot evaluate VM_AMC_POSITION_CAM, using default range");
            }

            minimum.Clamp(0, Int32.MinValue / 2);

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            // Int32.MaxValue / 2 truncates to 1073741823 before it becomes a decimal.
            decimal maximum = Int32.MaxValue / 2;

            var rollOverLimit = device?.Parameter("AmcAutoRollOverLimit");

            if (rollOverLimit != null && rollOverLimit.Value.StatusOk)
            {
                var scalingParam = device?.Parameter("AmcAutoResolutionScaling");

                if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
                {
                    if (rollOverLimit.Value.AsInt == 0)
                    {
                        // Example: scaling 1000 gives 1073741.823, and the fraction is kept
                        // because the arithmetic is decimal.
                        maximum /= scalingParam.Value.AsDecimal;
                    }
                    else
                    {
                        // The branch test uses the integer form of the limit, while this line uses
                        // its decimal form.
                        maximum = rollOverLimit.Value.AsDecimal - 1;
                    }
                }
                else
                {
                    Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION_CAM, using default range");
                }
            }
            else
            {
                Log.Warn("Parameter AmcAutoRollOverLimit does not exist, cannot evaluate VM_AMC_POSITION_CAM, using default range");
            }

            maximum.Clamp(Int32.MaxValue / 2, 0);

            return maximum;
        }
    }
}
