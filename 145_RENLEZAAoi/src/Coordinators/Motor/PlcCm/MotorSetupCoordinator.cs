/*
 * Exposes one motor setup view model for the PlcCm drive, matching the selected motor type.
 * Nothing is cached: each read of either property asks the factory for a view model when the
 * selected type matches and returns null otherwise. When the motor selection service reports a
 * SelectedMotorType change, both properties are raised so bindings re-read them.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.ViewModels.Motor;
using RENLEZA.Motors;

namespace RENLEZA.Aoi.Coordinators.Motor.PlcCm
{
    public sealed class MotorSetupCoordinator : CoordinatorBase, IMotorSetupCoordinator
    {
        private readonly IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType>
            _motorSelectionService;

        private readonly IMotorSetupViewModelAutoFactory _motorSetupViewModelAutoFactory;

        public MotorSetupCoordinator(
            IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType> motorSelectionService,
            IMotorSetupViewModelAutoFactory motorSetupViewModelAutoFactory)
        {
            _motorSelectionService = motorSelectionService;
            _motorSetupViewModelAutoFactory = motorSetupViewModelAutoFactory;

            _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
        }

        /// <summary>
        /// When SelectedMotorType is null the comparison is false and null is returned; each
        /// matching read calls the factory again.
        /// </summary>
        public IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel =>
            _motorSelectionService.SelectedMotorType?.Item == MotorType.MotorInduction
                ? _motorSetupViewModelAutoFactory.CreateInductionSetupViewModel()
                : null;

        /// <summary>
        /// A motor type that is neither induction nor servo makes both properties null.
        /// </summary>
        public IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel =>
            _motorSelectionService.SelectedMotorType?.Item == MotorType.MotorServo
                ? _motorSetupViewModelAutoFactory.CreateServoSetupViewModel()
                : null;

        private void MotorSelectionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType>.SelectedMotorType)) return;
            // Both are raised because a type change can switch one property to null and the other
            // to a view model.
            RaisePropertyChanged(nameof(MotorInductionSetupViewModel));
            RaisePropertyChanged(nameof(MotorServoSetupViewModel));
        }
    }
}
