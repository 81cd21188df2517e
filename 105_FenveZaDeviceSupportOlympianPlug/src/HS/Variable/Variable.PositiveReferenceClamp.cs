/*
 * Gives the HS positive reference clamp a fixed range of 0 to 3000 for every device. Both negative
 * clamp variables negate this Maximum to get their own lower bound.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmPositiveRefClamp, 1, (int)Family.HS)]
    public class PositiveReferenceClamp : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 3000;
        }
    }
}
