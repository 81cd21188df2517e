using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Travel;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Sizing
{
    /// <summary>
    /// The distance and time of a ramp, worked out from its speeds, acceleration and jerks each time the ramp
    /// changes (for the deceleration ramps: the estimated deceleration distance, beside the drive's calculated one).
    /// </summary>
    public class RampSizer : ViewModelBase
    {
        public RampSizer(Ramp ramp, string caption)
        {
            Ramp = ramp;
            Caption = caption;
            ramp.ResizeNeeded += (sender, e) => RaiseAllPropertiesChanged();
        }

        public Ramp Ramp { get; private set; }

        public string Caption { get; private set; }

        /// <summary>
        /// The distance in m.
        /// </summary>
        public double Distance
        {
            get { return Ramp.IsVisible ? Ramp.Travel.Distance / 1000.0 : 0; }
        }

        /// <summary>
        /// The time in s.
        /// </summary>
        public double Time
        {
            get { return Ramp.IsVisible ? Ramp.Travel.Time : 0; }
        }
    }
}
