/*
 * The range for VM_MIN_SWITCHING_FREQUENCY: the lower bound is 1 in Regen mode and 0 otherwise,
 * and the upper bound is fixed at 6.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_MIN_SWITCHING_FREQUENCY", 0)]
    public class MinimumSwitchingFrequency : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            decimal minimum = 0;

            // The device and its Mode are dereferenced without null checks.
            if (device.Mode.Value == GT8Mode.Regen)
            {
                minimum = 1;
            }

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            return 6;
        }
    }
}
