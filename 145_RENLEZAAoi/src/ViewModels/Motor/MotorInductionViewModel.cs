/*
 * Adds rated frequency and rated power factor to the shared motor fields. Each setter passes its
 * value through FormatNumber first, so the getter returns the formatted value.
 */
using RENLEZA.Aoi.ExtensionMethods;

namespace RENLEZA.Aoi.ViewModels.Motor
{
    public sealed class MotorInductionViewModel : MotorViewModelBase
    {
        private decimal _ratedFrequency;
        private decimal _ratedPowerFactor;

        public decimal RatedFrequency
        {
            get => _ratedFrequency;
            set => SetProperty(ref _ratedFrequency, value.FormatNumber());
        }

        public decimal RatedPowerFactor
        {
            get => _ratedPowerFactor;
            set => SetProperty(ref _ratedPowerFactor, value.FormatNumber());
        }
    }
}
