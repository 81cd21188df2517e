/*
 * Computes the range for VM_AMC_ROLL_OVER: zero up to 1073741823 divided by
 * AmcAutoResolutionScaling. The class is public, and AmcUnipolarRollOver delegates its maximum
 * here.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_ROLL_OVER", 0)]
    public class AmcRollOver : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = Int32.MaxValue / 2;

            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // Example: scaling 1000 gives 1073741.823.
                maximum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                // This branch is also reached for a null device, a non-OK status or a scaling
                // below 1.
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_ROLL_OVER, using default range");
            }

            maximum.Clamp(Int32.MaxValue / 2, 0);

            return maximum;
        }
    }
}
