/*
 * Adds the servo-only constants Kt, Ke and the first thermal time constant to the shared motor
 * view model; each setter formats the value with FormatNumber before SetProperty stores it and
 * raises change notification.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor
{
    public sealed class MotorServoViewModel : MotorViewModelBase
    {
        private decimal _ke;
        private decimal _motorThermalTimeConstant1;
        private decimal _torquePerAmpRfcs;

        /// <summary>
        /// Receives the catalogue's Kt value in MotorServoSetupViewModel.
        /// </summary>
        public decimal TorquePerAmpRfcs
        {
            get => _torquePerAmpRfcs;
            set => SetProperty(ref _torquePerAmpRfcs, value.FormatNumber(), nameof(TorquePerAmpRfcs));
        }

        public decimal Ke
        {
            get => _ke;
            set => SetProperty(ref _ke, value.FormatNumber(), nameof(Ke));
        }

        public decimal MotorThermalTimeConstant1
        {
            get => _motorThermalTimeConstant1;
            set => SetProperty(ref _motorThermalTimeConstant1, value.FormatNumber(), nameof(MotorThermalTimeConstant1));
        }
    }
}
