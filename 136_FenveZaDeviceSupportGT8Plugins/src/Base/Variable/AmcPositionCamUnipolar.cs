/*
 * Gives VM_AMC_POSITION_CAM_UNIPOLAR a fixed lower bound of zero. The upper bound is derived the
 * same way as the signed cam position, from AmcAutoRollOverLimit and AmcAutoResolutionScaling,
 * with a default of 1073741823.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_POSITION_CAM_UNIPOLAR", 0)]
    internal class AmcPositionCamUnipolar : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // No parameters are read for the lower bound, so it stays zero whatever the device
            // state.
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = Int32.MaxValue / 2;

            var rollOverLimit = device?.Parameter("AmcAutoRollOverLimit");

            if (rollOverLimit != null && rollOverLimit.Value.StatusOk)
            {
                var scalingParam = device?.Parameter("AmcAutoResolutionScaling");

                if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
                {
                    if (rollOverLimit.Value.AsInt == 0)
                    {
                        // Example: scaling 4 turns the default into 268435455.75, and the fraction
                        // is kept because the arithmetic is decimal.
                        maximum /= scalingParam.Value.AsDecimal;
                    }
                    else
                    {
                        // Example: a roll-over limit of 360 gives 359, one below the limit.
                        maximum = rollOverLimit.Value.AsDecimal - 1;
                    }
                }
                else
                {
                    // This branch is also reached when the parameter exists but its status is not
                    // OK or its value is below 1.
                    Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION_CAM_UNIPOLAR, using default range");
                }
            }
            else
            {
                Log.Warn("Parameter AmcAutoRollOverLimit does not exist, cannot evaluate VM_AMC_POSITION_CAM_UNIPOLAR, using default range");
            }

            maximum.Clamp(Int32.MaxValue / 2, 0);

            return maximum;
        }
    }
}
