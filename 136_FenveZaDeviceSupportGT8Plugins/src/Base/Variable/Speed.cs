/*
 * Derives the VM_SPEED range by doubling the SpeedFrequencyReference limits, each then passed to
 * Clamp with a 60000 bound.
 */
using FenveZa.Devices;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_SPEED")]
    public class Speed : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            var freqReferenceExtension = new SpeedFrequencyReference();
            // For example, a frequency minimum of -599 gives -1198.
            var minimum = freqReferenceExtension.Minimum(device) * 2;
            minimum.Clamp(0, -60000);
            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            var freqReferenceExtension = new SpeedFrequencyReference();
            var maximum = freqReferenceExtension.Maximum(device) * 2;
            maximum.Clamp(60000, 0);

            return maximum;
        }
    }
}
