using FenveZa.Devices;

namespace FenveZa.Virgo.UI.Views.Scope.Parameters
{
    /// <summary>
    /// The scope sample-time parameter, whose value counts the drive's sampling periods.
    /// </summary>
    public class TimeBaseParameter : LiveScopeParameter
    {
        public TimeBaseParameter(string parameterName, IDevice device, int samplingPeriod) : base(parameterName, device)
        {
            SamplingPeriod = samplingPeriod;
        }

        /// <summary>
        /// Gets the drive's sampling period (in microseconds) that one count of the value stands for.
        /// </summary>
        public int SamplingPeriod { get; }
    }
}
