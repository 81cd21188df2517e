/*
 * Holds the fields shared by all motor view models: ID, custom and automatic-pole flags, model
 * name, pole count, power and rated figures. Each numeric setter stores its value after
 * FormatNumber.
 */
using RENLEZA.Aoi.ExtensionMethods;

namespace RENLEZA.Aoi.ViewModels.Motor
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
        /// A plain auto-property, so changes to it raise no notification.
        /// </summary>
        public int ID { get; set; }

        public bool IsCustom
        {
            get => _isCustom;
            set => SetProperty(ref _isCustom, value);
        }

        public bool IsPolesAutomatic
        {
            get => _isPolesAutomatic;
            set
            {
                // Toggling either way resets the pole count to zero. IsPolesEnabled is
                // re-announced because it is derived from this flag.
                SetProperty(ref _isPolesAutomatic, value);
                NumberOfMotorPoles = decimal.Zero;
                RaisePropertyChanged(nameof(IsPolesEnabled));
            }
        }

        public bool IsPolesEnabled => !IsPolesAutomatic;
        public string Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        /// <summary>
        /// Stored as decimal even though the catalogue values arrive as int casts.
        /// </summary>
        public decimal NumberOfMotorPoles
        {
            get => _numberOfMotorPoles;
            set => SetProperty(ref _numberOfMotorPoles, value.FormatNumber());
        }

        public decimal RatedCurrent
        {
            get => _ratedCurrent;
            set => SetProperty(ref _ratedCurrent, value.FormatNumber());
        }
        public decimal Power
        {
            get => _power;
            set => SetProperty(ref _power, value.FormatNumber());
        }
        public decimal RatedSpeed
        {
            get => _ratedSpeed;
            set => SetProperty(ref _ratedSpeed, value.FormatNumber());
        }

        public decimal RatedVoltage
        {
            get => _ratedVoltage;
            set => SetProperty(ref _ratedVoltage, value.FormatNumber());
        }
    }
}
