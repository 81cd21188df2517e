/*
 * Gives VM_POWER_UNIPOLAR the same maximum as Power, but with a fixed lower bound of 0 instead of
 * the negated maximum.
 */
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_POWER_UNIPOLAR")]
    internal class PowerUnipolar : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        public decimal Maximum(IDevice device)
        {
            var powerExtension = new Power();
            return powerExtension.Maximum(device);
        }
    }


}
