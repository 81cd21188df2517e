/*
 * Adds torque per amp, Ke and the first thermal time constant to the shared motor fields. Each
 * setter stores the value after FormatNumber. The property names also act as keys that the base
 * class matches against parameter names.
 */
using RENLEZA.Aoi.ExtensionMethods;

namespace RENLEZA.Aoi.ViewModels.Motor
{
    public sealed class MotorServoViewModel : MotorViewModelBase
    {
        private decimal _ke;
        private decimal _motorThermalTimeConstant1;
        private decimal _torquePerAmpRfcs;

        public decimal TorquePerAmpRfcs
        {
            get => _torquePerAmpRfcs;
            set => SetProperty(ref _torquePerAmpRfcs, value.FormatNumber());
        }

        public decimal Ke
        {
            get => _ke;
            set => SetProperty(ref _ke, value.FormatNumber());
        }

        public decimal MotorThermalTimeConstant1
        {
            get => _motorThermalTimeConstant1;
            set => SetProperty(ref _motorThermalTimeConstant1, value.FormatNumber());
        }
    }
}
