/*
 * Drives the PLC/CM motor page. Drive mode and motor type lists and selections pass straight
 * through to a selection service. The induction and servo motor setup view models come ready-made
 * from the coordinator, with no mapping. Coordinator notifications are re-raised under the same
 * names, and a change to the drive mode list also refreshes whether the drive mode chooser is
 * shown. The drive mode service's in-progress flag switches the application-wide wait cursor on
 * and off.
 */
using System.ComponentModel;
using System.Windows.Input;
using RENLEZA.Aoi.Coordinators.Motor.PlcCm;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Motor;
using FenveZa.Common.Devices;
using RENLEZA.Motors;
using System.Collections.ObjectModel;

namespace RENLEZA.Aoi.PageViewModels.Motor.PlcCm
{
    /// <summary>
    /// Sealed page view model that stores no view state itself; each property reads from a service
    /// or the coordinator.
    /// </summary>
    public sealed class MotorPageViewModel : PageViewModelBase
    {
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

            // Both subscriptions feed the view: the coordinator through property relays, the drive
            // mode service through the mouse cursor.
            _motorSetupCoordinator.PropertyChanged += MotorSetupCoordinatorOnPropertyChanged;
            _driveModeService.PropertyChanged += DriveModeServiceOnPropertyChanged;
        }

        /// <summary>
        /// True only with two or more drive modes; for example, a list of one mode (or none) hides
        /// the chooser, while two show it.
        /// </summary>
        public bool IsDriveModesVisible
        {
            get { return (_motorSelectionService.ItemsDriveModes.Count > 1); }
        }

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes
        {
            // Returns the service's collection itself; a replaced list is announced through the
            // coordinator's "ItemsDriveModes".
            get { return _motorSelectionService.ItemsDriveModes; }
        }

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes
        {
            get { return _motorSelectionService.ItemsMotorTypes; }
        }

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get { return _motorSelectionService.SelectedDriveMode; }
            // The setter writes to the selection service; the coordinator's "SelectedDriveMode"
            // notification tells the view of the outcome.
            set { _motorSelectionService.SelectedDriveMode = value; }
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get { return _motorSelectionService.SelectedMotorType; }
            set { _motorSelectionService.SelectedMotorType = value; }
        }

        public IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel
        {
            // Handed out as the coordinator holds it; a replaced instance is announced through
            // "MotorInductionSetupViewModel".
            get { return _motorSetupCoordinator.MotorInductionSetupViewModel; }
        }

        public IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel
        {
            get { return _motorSetupCoordinator.MotorServoSetupViewModel; }
        }

        private void MotorSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedDriveMode")
                RaisePropertyChanged("SelectedDriveMode");
            if (e.PropertyName == "SelectedMotorType")
                RaisePropertyChanged("SelectedMotorType");
            // IsDriveModesVisible is derived from this list, so it is raised alongside the list
            // itself.
            if (e.PropertyName == "ItemsDriveModes")
            {
                RaisePropertyChanged("ItemsDriveModes");
                RaisePropertyChanged("IsDriveModesVisible");
            }
            if (e.PropertyName == "ItemsMotorTypes")
                RaisePropertyChanged("ItemsMotorTypes");
            if (e.PropertyName == "MotorInductionSetupViewModel")
                RaisePropertyChanged("MotorInductionSetupViewModel");
            if (e.PropertyName == "MotorServoSetupViewModel")
                RaisePropertyChanged("MotorServoSetupViewModel");
        }

        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "DriveModeChangeInProgress"))
            {
                // Mouse.OverrideCursor applies to the whole application; assigning null clears the
                // override, so the wait cursor lasts only while a drive mode change is in
                // progress.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress
                    ? Cursors.Wait
                    : null;
            }
        }
    }
}
