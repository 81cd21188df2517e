/*
 * Motor selection page that forwards its drive-mode and motor-type lists and selections straight
 * to the motor selection service, and exposes the induction and servo setup view models held by
 * the setup coordinator. Changes reach the view only through the coordinator's PropertyChanged
 * events, which the handler relays under the same property names.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.Common.Devices;
using RENLEZA.Aoi.Coordinators.Motor.PlcCm;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Motors;

namespace RENLEZA.Aoi.ViewModels.Motor.PlcCm
{
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        private readonly IMotorSelectionService<DriveModes, MotorType> _motorSelectionService;
        private readonly IMotorSetupCoordinator _motorSetupCoordinator;

        public MotorPageViewModel(IPageViewModelAggregateService aggregateService,
                                      IMotorSelectionService<DriveModes, MotorType> motorSelectionService,
                                      IMotorSetupCoordinator motorSetupCoordinator)
            : base(aggregateService)
        {
            _motorSelectionService = motorSelectionService;
            _motorSetupCoordinator = motorSetupCoordinator;
            // Subscribed for the view model's lifetime; this is the only path by which the bound
            // properties below raise change notifications.
            _motorSetupCoordinator.PropertyChanged += MotorSetupCoordinatorOnPropertyChanged;
        }

        public bool IsDriveModesVisible
        {
            get
            {
                // The drive-mode chooser is shown only when there is a real choice: with one item
                // the count is 1 and this returns false; with two or more it returns true.
                return _motorSelectionService.ItemsDriveModes.Count > 1;
            }
        }

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes
        {
            get
            {
                return _motorSelectionService.ItemsDriveModes;
            }
        }

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes
        {
            get
            {
                return _motorSelectionService.ItemsMotorTypes;
            }
        }

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get
            {
                return _motorSelectionService.SelectedDriveMode;
            }
            set
            {
                // The setter raises no notification itself; the view updates only when the
                // coordinator raises "SelectedDriveMode" in turn.
                _motorSelectionService.SelectedDriveMode = value;
            }
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get
            {
                return _motorSelectionService.SelectedMotorType;
            }
            set
            {
                _motorSelectionService.SelectedMotorType = value;
            }
        }

        /// <summary>
        /// Both setup view models are read from the coordinator on every get, so a replaced
        /// instance shows up after the matching notification below.
        /// </summary>
        public IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel { get { return _motorSetupCoordinator.MotorInductionSetupViewModel; } }
        public IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel { get { return _motorSetupCoordinator.MotorServoSetupViewModel; } }

        private void MotorSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedDriveMode")
            {
                RaisePropertyChanged("SelectedDriveMode");
            }
            if (e.PropertyName == "SelectedMotorType")
            {
                RaisePropertyChanged("SelectedMotorType");
            }
            // IsDriveModesVisible is derived from the item count, so it is re-raised together with
            // ItemsDriveModes; without it the chooser's visibility would go stale when the list
            // changes.
            if (e.PropertyName == "ItemsDriveModes")
            {
                RaisePropertyChanged("ItemsDriveModes");
                RaisePropertyChanged("IsDriveModesVisible");
            }
            if (e.PropertyName == "ItemsMotorTypes")
            {
                RaisePropertyChanged("ItemsMotorTypes");
            }
            if (e.PropertyName == "MotorInductionSetupViewModel")
            {
                RaisePropertyChanged("MotorInductionSetupViewModel");
            }
            if (e.PropertyName == "MotorServoSetupViewModel")
            {
                RaisePropertyChanged("MotorServoSetupViewModel");
            }
        }

    }
}
