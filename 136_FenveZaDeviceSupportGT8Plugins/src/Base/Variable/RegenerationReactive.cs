/*
 * Gives VM_REGEN_REACTIVE a range symmetric about zero, starting from 1000. The device and its
 * Mode are dereferenced without null checks, so both must be set.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_REGEN_REACTIVE")]
    public class RegenerationReactive : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            var max = 1000.0m;
            if (device.Mode.Value == GT8Mode.Regen)
            {
                max.Clamp(1000, 0);
            }
            return max;
        }
    }
}
