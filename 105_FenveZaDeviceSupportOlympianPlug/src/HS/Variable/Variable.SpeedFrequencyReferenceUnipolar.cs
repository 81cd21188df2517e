/*
 * Gives the HS unipolar speed/frequency reference a range from 0 up to the maximum
 * SpeedFrequencyReference computes, so only the positive half of that symmetric range is offered.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmSpeedFreqRefUnipolar, 1, (int)Family.HS)]
    public class SpeedFrequencyReferenceUnipolar : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            Variable.SpeedFrequencyReference speedFrequencyReference = new Variable.SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }
    }
}
