/*
 * Gives VM_AMC_POSITION_UNIPOLAR a lower bound of zero. The upper bound defaults to
 * Int32.MaxValue. It is divided by AmcAutoResolutionScaling when the roll-over limit is zero, or
 * set to one below AmcAutoRollOverLimit when the limit is nonzero.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_POSITION_UNIPOLAR", 0)]
    internal class AmcPositionUnipolar : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // A constant; no parameter lookup happens.
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = Int32.MaxValue;

            IParameter rollOverLimit = device?.Parameter("AmcAutoRollOverLimit");

            if (rollOverLimit != null && rollOverLimit.Value.StatusOk)
            {
                IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");

                if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
                {
                    if (rollOverLimit.Value.AsInt == 0)
                    {
                        // Example: scaling 10 gives 214748364.7.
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
                    // This branch is also reached when the parameter exists but its status is not
                    // OK or its value is below 1.
                    Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION_UNIPOLAR, using default range");
                }
            }
            else
            {
                Log.Warn("Parameter AmcAutoRollOverLimit does not exist, cannot evaluate VM_AMC_POSITION_UNIPOLAR, using default range");
            }

            maximum.Clamp(Int32.MaxValue, 0);

            return maximum;
        }
    }
}
