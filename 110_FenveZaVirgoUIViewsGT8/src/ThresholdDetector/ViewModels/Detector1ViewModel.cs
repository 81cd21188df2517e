/*
 * Binds the first threshold detector's view model to its drive parameters by name, supplying the
 * title and the six parameter names that DetectorViewModel.Initialise uses to build its output,
 * source, level, hysteresis, invert and destination parameters.
 */
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewModels
{
    public class Detector1ViewModel : DetectorViewModel
    {
        public override string DetectorTitle
        {
            get { return SR.Detector1Title; }
        }

        protected override string OutputParameterName
        {
            // The Td1 prefix keeps this detector's parameters apart from those of the second
            // detector.
            get { return "Td1Output"; }
        }

        protected override string SourceParameterName
        {
            get { return "Td1Source"; }
        }

        protected override string LevelParameterName
        {
            get { return "Td1Level"; }
        }

        protected override string HysteresisParameterName
        {
            get { return "Td1Hysteresis"; }
        }

        protected override string OutputInvertParameterName
        {
            get { return "Td1OutputInvert"; }
        }

        protected override string DestinationParameterName
        {
            get { return "Td1Destination"; }
        }
    }
}
