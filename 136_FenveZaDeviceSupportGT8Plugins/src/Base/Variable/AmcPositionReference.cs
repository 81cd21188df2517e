/*
 * Computes the range for VM_AMC_POSITION_REF, starting from the full Int32 range and narrowing it
 * with AmcAutoRollOverLimit, AmcRotaryMode and AmcAutoResolutionScaling. The roll-over limit and
 * the rotary mode must both report an OK status before the scaling is read; otherwise the full
 * range is kept. A zero roll-over limit scales the full range down. A nonzero limit selects by
 * rotary mode: values below 4 give zero up to one below the limit, and 4 or more give -1073741824
 * to 1073741823. Minimum and Maximum apply the same branch tests, so their results pair up.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_POSITION_REF", 0)]
    internal class AmcPositionReference : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            decimal minimum = Int32.MinValue;

            var rollOverLimit = device?.Parameter("AmcAutoRollOverLimit");
            // Read alongside the roll-over limit so that one test rejects the calculation if
            // either parameter is unavailable.
            var rotaryMode = device?.Parameter("AmcRotaryMode");
    
            if (rollOverLimit != null && rollOverLimit.Value.StatusOk && rotaryMode != null && rotaryMode.Value.StatusOk)
            {
                var scalingParam = device?.Parameter("AmcAutoResolutionScaling");

                if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
                {
                    if (rollOverLimit.Value.AsInt == 0)
                    {
                        // Example: scaling 100 turns -2147483648 into -21474836.48.
                        minimum /= scalingParam.Value.AsDecimal;
                    }
                    else if (rotaryMode.Value.AsInt < 4)
                    {
                        // With rotary mode below 4 and a nonzero limit, the range becomes
                        // one-sided and starts at zero.
                        minimum = 0;
                    }
                    else
                    {
                        // The parentheses make this -(1073741823) - 1, which is -1073741824, one
                        // count further below zero than the matching maximum is above it.
                        minimum = -(Int32.MaxValue/2) - 1;
                    }
                }
                else
                {
                    Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION_REF, using default range");
                }
            }
            else
            {
                // Logged when either parameter is missing or has a non-OK status, or when the
                // device is null.
                Log.Warn("Parameter AmcAutoRollOverLimit or AmcRotaryMode do not exist, cannot evaluate VM_AMC_POSITION_REF, using default range");
            }

            minimum.Clamp(0, Int32.MinValue);

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = Int32.MaxValue;

            var rollOverLimit = device?.Parameter("AmcAutoRollOverLimit");
            var rotaryMode = device?.Parameter("AmcRotaryMode");

            if (rollOverLimit != null && rollOverLimit.Value.StatusOk && rotaryMode != null && rotaryMode.Value.StatusOk)
            {
                var scalingParam = device?.Parameter("AmcAutoResolutionScaling");

                if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
                {
                    if (rollOverLimit.Value.AsInt == 0)
                    {
                        maximum /= scalingParam.Value.AsDecimal;
                    }
                    else if (rotaryMode.Value.AsInt < 4)
                    {
                        // Example: a limit of 10000 gives 9999, paired with a minimum of zero.
                        maximum = rollOverLimit.Value.AsDecimal - 1;
                    }
                    else
                    {
                        // Integer division gives 1073741823.
                        maximum = Int32.MaxValue/2;
                    }
                }
                else
                {
                    Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_POSITION_REF, using default range");
                }
            }
            else
            {
                Log.Warn("Parameter AmcAutoRollOverLimit or AmcRotaryMode do not exist, cannot evaluate VM_AMC_POSITION_REF, using default range");
            }

            maximum.Clamp(Int32.MaxValue, 0);

            return maximum;
        }
    }
}
