/*
 * Backs the pumping mode page by exposing the pumping mode coordinator's motor control and pump
 * control selection lists. It also swaps the mouse cursor while a drive mode change is in
 * progress. The two collections pass straight through to the coordinator, and no change
 * notification is raised for them here. The only subscription is to the drive mode service, and it
 * watches DriveModeChangeInProgress.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.Windows.Input;


namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public class PumpingModePageViewModel : PageViewModelBase
    {
        #region Member variables

        private readonly IPumpingModeCoordinator _pumpingModeCoordinator;
        private readonly IDriveModeService _driveModeService;

        #endregion

        #region Constructor

        public PumpingModePageViewModel(IPageViewModelAggregateService aggregateService, 
                                        IPumpingModeCoordinator pumpingModeCoordinator,
                                        IDriveModeService driveModeService)
            : base(aggregateService)
        {
            _pumpingModeCoordinator = pumpingModeCoordinator;
            _driveModeService = driveModeService;
            // Only the drive mode service is subscribed; coordinator changes are not relayed by
            // this view model.
            _driveModeService.PropertyChanged += DriveModeServiceOnPropertyChanged;
        }

        #endregion

        #region Public binding properties

        /// <summary>
        /// The coordinator returns this collection on every read. Item additions and removals reach
        /// the UI through the collection's own notifications.
        /// </summary>
        public ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels => _pumpingModeCoordinator.MotorControlTypeDataModels;

        public ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels => _pumpingModeCoordinator.PumpControlTypeDataModels;             

        #endregion           

        #region Delegates / Event handling     

        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All other drive mode service property changes are ignored.
            if (e.PropertyName.Equals(nameof(IDriveModeService.DriveModeChangeInProgress)))
            {
                // Mouse.OverrideCursor applies across the whole WPF application. Setting it to
                // null removes the override, so the wait cursor lasts only while the change is in
                // progress.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress ? Cursors.Wait : null;
            }
        }

        #endregion      
    }
}
