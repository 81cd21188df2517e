/*
 * Gives VM_AMC_SPEED_UNIPOLAR a zero lower bound and the same scaled upper bound as the signed
 * speed, computed here from AmcAutoResolutionScaling.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_SPEED_UNIPOLAR", 0)]
    internal class AmcSpeedUnipolar : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 21474836.47m;
            
            IParameter scalingParam = device?.Parameter("AmcAutoResolutionScaling");
            if (scalingParam != null && scalingParam.Value.StatusOk && scalingParam.Value.AsDecimal >= 1)
            {
                // Scaling 1 keeps 21474836.47; scaling 4 gives 5368709.1175.
                maximum /= scalingParam.Value.AsDecimal;
            }
            else
            {
                // This branch is also reached for a null device, a non-OK status or a scaling
                // below 1.
                Log.Warn("Parameter AmcAutoResolutionScaling does not exist, cannot evaluate VM_AMC_SPEED_UNIPOLAR, using default range");
            }

            maximum.Clamp(21474836.47m, 0);

            return maximum;
        }
    }
}
