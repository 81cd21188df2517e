/*
 * Backs the pumping-mode page. It exposes the coordinator's selection collections for motor and
 * pump control types, and it shows a wait cursor while the drive mode service reports a drive mode
 * change in progress.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.PageViewModels.F600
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
        /// Returns the coordinator's own collection instance, so items the coordinator adds or
        /// removes appear through the collection's change notifications.
        /// </summary>
        public ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels
        {
            get { return _pumpingModeCoordinator.MotorControlTypeDataModels; }
        }

        public ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels
        {
            get { return _pumpingModeCoordinator.PumpControlTypeDataModels; }
        }

        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "DriveModeChangeInProgress"))
            {
                // Mouse.OverrideCursor applies to the whole WPF application, and setting it back
                // to null restores each element's normal cursor once the change ends.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress ? Cursors.Wait : null;
            }
        }
    }
}
