/*
 * Exposes the setup view model for whichever motor type the motor selection service has selected,
 * and leaves the other property null. Each property asks the factory on every read. A
 * SelectedMotorType change raises both properties, so the view swaps one view model for the other.
 */
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using RENLEZA.Motors;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Coordinators
{
    /// <summary>
    /// Gives the setup view model of the motor type selected: induction (asynchronous) or servo
    /// (permanent magnet); the other one is null.
    /// </summary>
    public sealed class MotorSetupCoordinator : CoordinatorBase, IMotorSetupCoordinator
    {
        /// <summary>
        /// Subscribed to in the constructor; only its SelectedMotorType changes matter here.
        /// </summary>
        private readonly IMotorSelectionService<DriveModes, MotorType> _motorSelectionService;
        private readonly IMotorSetupViewModelAutoFactory _motorSetupViewModelAutoFactory;

        public MotorSetupCoordinator(IMotorSelectionService<DriveModes, MotorType> motorSelectionService, IMotorSetupViewModelAutoFactory motorSetupViewModelAutoFactory)
        {
            _motorSelectionService = motorSelectionService;
            _motorSetupViewModelAutoFactory = motorSetupViewModelAutoFactory;
            _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
        }

        /// <summary>
        /// A null selection, or any type other than Asynchronous, gives null.
        /// </summary>
        public IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel =>
            _motorSelectionService.SelectedMotorType?.Item == MotorType.Asynchronous ? _motorSetupViewModelAutoFactory.CreateInductionSetupViewModel() : null;

        /// <summary>
        /// Only Permanent yields a servo view model, so at most one of the two properties is
        /// non-null at a time.
        /// </summary>
        public IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel =>
            _motorSelectionService.SelectedMotorType?.Item == MotorType.Permanent ? _motorSetupViewModelAutoFactory.CreateServoSetupViewModel() : null;

        private void MotorSelectionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes of the selection service raise nothing.
            if (e.PropertyName != nameof(IMotorSelectionService<DriveModes, MotorType>.SelectedMotorType))
            {
                return;
            }

            RaisePropertyChanged(nameof(MotorInductionSetupViewModel));
            RaisePropertyChanged(nameof(MotorServoSetupViewModel));
        }
    }
}
