/*
 * Computes the range of VM_AMC_RATE from fixed decimal bounds. Both bounds are divided by
 * AmcAutoResolutionScaling when that parameter has an OK status and a value of at least 1. No
 * roll-over parameter is consulted, so only the scaling changes the result.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_RATE", 0)]
    internal class AmcRate : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            decimal minimum = -1073742.824m;

            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // A scaling of 1 leaves the bound unchanged; larger values pull it toward zero.
                minimum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                // A null device, a non-OK status or a scaling below 1 all keep the fixed bound.
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_RATE, using default range");
            }

            minimum.Clamp(0, -1073742.824m);

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 1073741.823m;

            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // Example: scaling 1000 gives 1073.741823.
                maximum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_RATE, using default range");
            }

            maximum.Clamp(1073741.823m, 0);

            return maximum;
        }
    }
}
