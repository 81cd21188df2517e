/*
 * Gives the HS frequency variable a range twice as wide as the speed/frequency reference range.
 * Each bound doubles SpeedFrequencyReference.Maximum, with Minimum negating it, and is then passed
 * through MathsExtensions.Clamp with bounds 0 and -6000, or 6000 and 0. For example, a reference
 * maximum of 1500 gives -3000 to 3000.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes(LabelId.Variable.VmFreq, 1, (int)Family.HS)]
    public class Frequency : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        public decimal Minimum(IDevice device)
        {
            var speedFrequencyReference = new SpeedFrequencyReference();
            decimal minimum = -(2 * speedFrequencyReference.Maximum(device));
            MathsExtensions.Clamp(ref minimum, 0, -6000);
            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            var speedFrequencyReference = new SpeedFrequencyReference();
            decimal maximum = 2 * speedFrequencyReference.Maximum(device);
            MathsExtensions.Clamp(ref maximum, 6000, 0);
            return maximum;
        }
    }
}
