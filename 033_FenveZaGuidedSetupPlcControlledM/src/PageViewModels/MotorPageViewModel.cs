/*
 * Passes the motor page's drive mode and motor type choices straight through to the shared
 * selection service, and exposes the induction and servo setup view models that the setup
 * coordinator holds. The page keeps no selection state of its own: every getter reads the service
 * or coordinator, and every setter writes to the service. Changes raised by the selection service
 * and the coordinator are re-raised here under the matching property names so bindings refresh.
 * The drive mode service is watched only to switch the application-wide wait cursor on and off
 * while a drive mode change runs.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using FenveZa.Common.Devices;
    using FenveZa.GuidedSetup.PlcControlledMotion.Coordinators;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
    using FenveZa.GuidedSetup.Shared.Services.Motor;
    using FenveZa.GuidedSetup.Shared.ViewModels;
    using RENLEZA.Motors;

    /// <summary>
    /// Motor page: drive mode and motor type selection go to the selection service, and the setup
    /// view model of the chosen motor type comes from the coordinator.
    /// </summary>
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// The selection service owns the item lists and the current choices; this page reads and
        /// writes them through it.
        /// </summary>
        private readonly IMotorSelectionService<DriveModes, MotorType> _motorSelectionService;
        private readonly IMotorSetupCoordinator _motorSetupCoordinator;
        private readonly IDriveModeService _driveModeService;

        public MotorPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IMotorSelectionService<DriveModes, MotorType> motorSelectionService,
            IMotorSetupCoordinator motorSetupCoordinator,
            IDriveModeService driveModeService)
            : base(aggregateService)
        {
            _motorSelectionService = motorSelectionService;
            _motorSetupCoordinator = motorSetupCoordinator;
            _driveModeService = driveModeService;

            // These subscriptions are the only way the page learns about changes, because every
            // bound property reads through to one of the three services.
            _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
            _motorSetupCoordinator.PropertyChanged += MotorSetupCoordinatorOnPropertyChanged;
            _driveModeService.PropertyChanged += DriveModeServiceOnPropertyChanged;
        }

        /// <summary>
        /// The drive mode choice is shown only when there is more than one mode to choose from.
        /// </summary>
        public bool IsDriveModesVisible => _motorSelectionService.ItemsDriveModes.Count > 1;

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes => _motorSelectionService.ItemsDriveModes;

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes => _motorSelectionService.ItemsMotorTypes;

        /// <summary>
        /// The setter hands the item to the selection service, so the chosen drive mode lives there
        /// and is shared with anything else reading that service.
        /// </summary>
        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => _motorSelectionService.SelectedDriveMode;
            set => _motorSelectionService.SelectedDriveMode = value;
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => _motorSelectionService.SelectedMotorType;
            set => _motorSelectionService.SelectedMotorType = value;
        }

        public IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel => _motorSetupCoordinator.MotorInductionSetupViewModel;

        public IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel => _motorSetupCoordinator.MotorServoSetupViewModel;

        private void MotorSelectionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are forwarded unchanged, so this only works while the service's property names
            // match this class's property names.
            switch (e.PropertyName)
            {
                case nameof(SelectedDriveMode):
                case nameof(SelectedMotorType):
                case nameof(ItemsMotorTypes):
                    RaisePropertyChanged(e.PropertyName);
                    break;
                // Visibility is computed from the list's count, so it has to be re-raised together
                // with the list; a replaced list with a single mode hides the choice.
                case nameof(ItemsDriveModes):
                    RaisePropertyChanged(nameof(ItemsDriveModes));
                    RaisePropertyChanged(nameof(IsDriveModesVisible));
                    break;
            }
        }

        private void MotorSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other coordinator changes are ignored; only the two setup view model properties
            // exist on this page.
            if (e.PropertyName == nameof(MotorInductionSetupViewModel) || e.PropertyName == nameof(MotorServoSetupViewModel))
            {
                RaisePropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// The whole application shows the wait cursor while the drive mode changes.
        /// </summary>
        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IDriveModeService.DriveModeChangeInProgress)))
            {
                // Setting the override cursor to null hands cursor control back to the individual
                // elements once the change finishes.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress ? Cursors.Wait : null;
            }
        }
    }
}
