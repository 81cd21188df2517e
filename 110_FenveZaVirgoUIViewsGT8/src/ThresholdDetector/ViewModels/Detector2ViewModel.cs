/*
 * Binds the second threshold detector's view model to its drive parameters by name, supplying the
 * title and the six parameter names that DetectorViewModel.Initialise uses to build its output,
 * source, level, hysteresis, invert and destination parameters.
 */
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewModels
{
    public class Detector2ViewModel : DetectorViewModel
    {
        public override string DetectorTitle
        {
            get { return SR.Detector2Title; }
        }

        protected override string OutputParameterName
        {
            // The Td2 prefix keeps this detector's parameters apart from those of the first
            // detector.
            get { return "Td2Output"; }
        }

        protected override string SourceParameterName
        {
            get { return "Td2Source"; }
        }

        protected override string LevelParameterName
        {
            get { return "Td2Level"; }
        }

        protected override string HysteresisParameterName
        {
            get { return "Td2Hysteresis"; }
        }

        protected override string OutputInvertParameterName
        {
            get { return "Td2OutputInvert"; }
        }

        protected override string DestinationParameterName
        {
            get { return "Td2Destination"; }
        }
    }
}
