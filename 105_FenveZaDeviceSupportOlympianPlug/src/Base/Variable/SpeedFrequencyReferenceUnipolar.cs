/*
 * Gives the unipolar speed/frequency reference a range from zero up to SpeedFrequencyReference's
 * maximum.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// SPEED_FREQ_REF_UNIPOLAR Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.SpeedFrequencyReferenceUnipolar"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF_UNIPOLAR", 1)]
    public class SpeedFrequencyReferenceUnipolar : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return decimal.Zero;
        }

        public decimal Maximum(IDevice device)
        {
            // A new instance is created on each call; SpeedFrequencyReference has no instance
            // fields, so no state carries over between calls.
            var speedFrequencyReference = new SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }
    }
}
