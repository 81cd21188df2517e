/*
 * Gives VM_AMC_RATE_UNIPOLAR a zero lower bound and the same scaled upper bound as the signed
 * rate. The upper bound is computed here rather than by calling that class.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_RATE_UNIPOLAR", 0)]
    internal class AmcRateUnipolar : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }
    
        public decimal Maximum(IDevice device)
        {
            decimal maximum = 1073741.823m;

            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // Example: scaling 2 gives 536870.9115.
                maximum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                // This branch is also reached for a null device, a non-OK status or a scaling
                // below 1.
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_RATE_UNIPOLAR, using default range");
            }

            maximum.Clamp(1073741.823m, 0);

            return maximum;
        }
    }
}
