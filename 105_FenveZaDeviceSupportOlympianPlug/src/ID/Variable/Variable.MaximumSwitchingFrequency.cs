/*
 * Gives the ID maximum switching frequency variable a fixed range of 2 to 8 for every device. No
 * parameters are read, so the device argument has no effect.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.ID.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmMaxSwitchingFrequency, 1, new[] { 267, 266 })]
    public class MaximumSwitchingFrequency : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        public decimal Minimum(IDevice device)
        {
            return 2;
        }

        public decimal Maximum(IDevice device)
        {
            return 8;
        }
    }
}
