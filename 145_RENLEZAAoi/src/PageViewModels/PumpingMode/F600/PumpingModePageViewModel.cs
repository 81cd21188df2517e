/*
 * Backs the F600 pumping mode page. It passes the coordinator's motor and pump control selection
 * collections straight to the view, and it shows a wait cursor while the drive mode service
 * reports that a drive mode change is running. Selection state lives in the coordinator; this page
 * holds only the two references and the cursor handler.
 */
using RENLEZA.Aoi.Coordinators.PumpingMode.F600;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using RENLEZA.Aoi.Services.DriveModeService;

namespace RENLEZA.Aoi.PageViewModels.PumpingMode.F600
{
    public sealed class PumpingModePageViewModel : PageViewModelBase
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
        /// Returns whatever collection the coordinator exposes, so the view binds to the
        /// coordinator's own observable collection and sees its additions and removals.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Aoi.DataModel.SelectionDataModel.SelectionDataModel<Aoi.Enums.F600.MotorControlType>> MotorControlTypeDataModels
        {
            get
            {
                return _pumpingModeCoordinator.MotorControlTypeDataModels;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Aoi.DataModel.SelectionDataModel.SelectionDataModel<Aoi.Enums.F600.PumpControlType>> PumpControlTypeDataModels
        {
            get
            {
                return _pumpingModeCoordinator.PumpControlTypeDataModels;
            }
        }

        /// <summary>
        /// Sets a global cursor override: the wait cursor while a drive mode change is in progress,
        /// and null afterwards so the normal cursor returns.
        /// </summary>
        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_driveModeService.DriveModeChangeInProgress)))
            {
                // Setting OverrideCursor to null removes the override across the whole
                // application, not just this page.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress ? Cursors.Wait : null;
            }
        }
    }
}
