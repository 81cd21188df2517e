/*
 * Backs the H300 pumping mode page. It exposes the H300 coordinator's motor and pump control
 * selection collections for binding, and it toggles an application-wide wait cursor from the drive
 * mode service's in-progress flag. It mirrors the F600 page but uses the H300 enum types.
 */
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using RENLEZA.Aoi.Coordinators.PumpingMode.H300;
using RENLEZA.Aoi.Services.DriveModeService;

namespace RENLEZA.Aoi.PageViewModels.PumpingMode.H300
{
    public class PumpingModePageViewModel: PageViewModelBase
    {
        private readonly IPumpingModeCoordinator _pumpingModeCoordinator;
        private readonly IDriveModeService _driveModeService;

        public PumpingModePageViewModel(IPageViewModelAggregateService aggregateService,
            IPumpingModeCoordinator pumpingModeCoordinator,
            IDriveModeService driveModeService) : base(aggregateService)
        {
            _pumpingModeCoordinator = pumpingModeCoordinator;
            _driveModeService = driveModeService;
            _driveModeService.PropertyChanged += DriveModeServiceOnPropertyChanged;
        }

        /// <summary>
        /// Hands the view the coordinator's own collection, so collection changes made by the
        /// coordinator reach the bindings directly.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Aoi.DataModel.SelectionDataModel.SelectionDataModel<Aoi.Enums.H300.MotorControlType>> MotorControlTypeDataModels
        {
            get
            {
                return _pumpingModeCoordinator.MotorControlTypeDataModels;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Aoi.DataModel.SelectionDataModel.SelectionDataModel<Aoi.Enums.H300.PumpControlType>> PumpControlTypeDataModels
        {
            get
            {
                return _pumpingModeCoordinator.PumpControlTypeDataModels;
            }
        }

        /// <summary>
        /// Switches the wait cursor on when DriveModeChangeInProgress becomes true and clears the
        /// override when it becomes false.
        /// </summary>
        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_driveModeService.DriveModeChangeInProgress)))
            {
                // OverrideCursor is a global setting, so a null value restores the default cursor
                // everywhere in the application.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress ? Cursors.Wait : null;
            }
        }
    }
}
