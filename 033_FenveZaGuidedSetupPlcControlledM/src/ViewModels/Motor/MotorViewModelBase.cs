/*
 * Base motor view model with the properties every motor type shares; numeric setters pass values
 * through FormatNumber before SetProperty stores them and raises change notification.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    public class MotorViewModelBase : BindableBase
    {
        private bool _isCustom;
        private bool _isPolesAutomatic;
        private string _model;
        private decimal _numberOfMotorPoles;
        private decimal _power;
        private decimal _ratedCurrent;
        private decimal _ratedSpeed;
        private decimal _ratedVoltage;

        /// <summary>
        /// ID is a plain auto-property and raises no change notification.
        /// </summary>
        public int ID { get; set; }

        public bool IsCustom
        {
            get => _isCustom;
            set => SetProperty(ref _isCustom, value, nameof(IsCustom));
        }

        public bool IsPolesAutomatic
        {
            get => _isPolesAutomatic;
            // Any assignment, to true or false, resets NumberOfMotorPoles to 0 and then notifies
            // IsPolesEnabled, which is computed from this flag and has no setter of its own to
            // raise the change.
            set
            {
                SetProperty(ref _isPolesAutomatic, value, nameof(IsPolesAutomatic));
                NumberOfMotorPoles = 0;
                RaisePropertyChanged(nameof(IsPolesEnabled));
            }
        }

        public bool IsPolesEnabled => !IsPolesAutomatic;

        public string Model
        {
            get => _model;
            set => SetProperty(ref _model, value, nameof(Model));
        }

        /// <summary>
        /// Holds the catalogue Poles value as set by the setup view models; the base setup class
        /// puts half of it into the parameter panel.
        /// </summary>
        public decimal NumberOfMotorPoles
        {
            get => _numberOfMotorPoles;
            set => SetProperty(ref _numberOfMotorPoles, value.FormatNumber(), nameof(NumberOfMotorPoles));
        }

        public decimal RatedCurrent
        {
            get => _ratedCurrent;
            set => SetProperty(ref _ratedCurrent, value.FormatNumber(), nameof(RatedCurrent));
        }

        public decimal Power
        {
            get => _power;
            set => SetProperty(ref _power, value.FormatNumber(), nameof(Power));
        }

        public decimal RatedSpeed
        {
            get => _ratedSpeed;
            set => SetProperty(ref _ratedSpeed, value.FormatNumber(), nameof(RatedSpeed));
        }

        public decimal RatedVoltage
        {
            get => _ratedVoltage;
            set => SetProperty(ref _ratedVoltage, value.FormatNumber(), nameof(RatedVoltage));
        }
    }
}
