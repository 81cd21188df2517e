/*
 * Computes the signed range for VM_AMC_SPEED by dividing fixed decimal bounds by
 * AmcAutoResolutionScaling. The bounds are kept unchanged when that parameter is absent, not OK,
 * or below 1. No other parameter is read.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_SPEED", 0)]
    internal class AmcSpeed : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            decimal minimum = -21474836.48m;

            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // Example: scaling 100 gives -214748.3648.
                minimum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_SPEED, using default range");
            }

            minimum.Clamp(0, -21474836.48m);

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 21474836.47m;

            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // Example: scaling 100 gives 214748.3647.
                maximum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                // A null device also reaches this branch through the null-conditional lookup.
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_SPEED, using default range");
            }

            maximum.Clamp(21474836.47m, 0);

            return maximum;
        }
    }
}
