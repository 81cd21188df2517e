using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using System.Windows.Input;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    /// <summary>
    /// Pump mode Page View Model.
    /// </summary>
    public sealed class SolarPumpModePageViewModel : PageViewModelBase
    {
        #region Repositories

        /// <summary>
        /// Field representing the <see cref="ISolarPumpModeCoordinator"/>.
        /// </summary>
        private readonly ISolarPumpModeCoordinator _solarPumpModeCoordinator;

        /// <summary>
        /// Field representing the <see cref="IDriveModeService"/>.
        /// </summary>
        private readonly IDriveModeService _driveModeService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SolarPumpModePageViewModel"/> class.
        /// </summary>
        /// <param name="aggregateService">Instance of <see cref="IPageViewModelAggregateService"/>.</param>
        /// <param name="solarPumpModeCoordinator">Instance of <see cref="ISolarPumpModeCoordinator"/>.</param>
        /// <param name="driveModeService">Instance of <see cref="IDriveModeService"/>.</param>
        public SolarPumpModePageViewModel(
            IPageViewModelAggregateService aggregateService,
            ISolarPumpModeCoordinator solarPumpModeCoordinator,
            IDriveModeService driveModeService)
            : base(aggregateService)
        {
            // Assign repository instances.
            _solarPumpModeCoordinator = solarPumpModeCoordinator;
            // The service is a singleton, so it outlives this page; removing the handler first
            // keeps one subscription even if this constructor runs again, and removing a handler
            // that was never added does nothing.
            _driveModeService = driveModeService;
            
            // Always deregister from the service broadcasting the change, even if we didn't register previously.
            _driveModeService.PropertyChanged -= DriveModeServiceOnPropertyChanged;

            // Register change handler.
            _driveModeService.PropertyChanged += DriveModeServiceOnPropertyChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the collection of MotorControlType data models from <see cref="SolarPumpModeCoordinator"/>.
        /// </summary>
        public ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels =>
            _solarPumpModeCoordinator.MotorControlTypeDataModels;

        /// <summary>
        /// Gets the collection of SolarPumpControlType data models from <see cref="SolarPumpModeCoordinator"/>.
        /// </summary> 
        public ObservableCollection<SelectionDataModel<SolarPumpControlType>> PumpControlTypeDataModels =>
            _solarPumpModeCoordinator.SolarPumpControlTypeDataModels;

        /// <summary>
        /// Gets the collection of <see cref="PowerSupplyType"/> selection data models from the <see cref="SolarPumpModeCoordinator"/>.
        /// </summary>
        public ObservableCollection<SelectionDataModel<PowerSupplyType>> PowerSupplyTypeDataModels =>
            _solarPumpModeCoordinator.PowerSupplyTypeDataModels;

        #endregion

        #region Private Methods

        /// <summary>
        /// Handle the <see cref="DriveModeService"/> changes.
        /// </summary>
        /// <param name="sender">Service broadcasting the changes.</param>
        /// <param name="e">Event args.</param>
        private void DriveModeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the in-progress flag matters here; every other property change from the service
            // is ignored.
            if (Equals(e.PropertyName, nameof(_driveModeService.DriveModeChangeInProgress)))
            {
                // Show cursor waiting if the drive is changing.
                Mouse.OverrideCursor = _driveModeService.DriveModeChangeInProgress ? 
                    Cursors.Wait : 
                    null;
            }
        }

        #endregion
    }
}
