/*
 * Adds the induction-only rated frequency and power factor to the shared motor view model; each
 * setter passes the value through FormatNumber before SetProperty stores it and raises change
 * notification for that property.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    public sealed class MotorInductionViewModel : MotorViewModelBase
    {
        private decimal _ratedFrequency;
        private decimal _ratedPowerFactor;

        public decimal RatedFrequency
        {
            get => _ratedFrequency;
            set => SetProperty(ref _ratedFrequency, value.FormatNumber(), nameof(RatedFrequency));
        }

        public decimal RatedPowerFactor
        {
            get => _ratedPowerFactor;
            set => SetProperty(ref _ratedPowerFactor, value.FormatNumber(), nameof(RatedPowerFactor));
        }
    }
}
