using System;
using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.Configuration.PlcCm;
using System.Linq;
using FenveZa.Devices;

namespace RENLEZA.Aoi.Services.DriveModeService.PlcCm
{
    /// <summary>
    /// Service for changing the drive mode and getting the available drive modes.
    /// </summary>
    public sealed class DriveModeService : BindableBase, IDriveModeService
    {
        /// <summary>
        /// Drive mode service that limits the listed modes to those the data repository allows for
        /// the drive family and current control type.
        /// </summary>
        private readonly IConnectDevice _connectDevice;
        private readonly IDataRepository _dataRepository;
        private readonly IAxisConfiguration _axisConfiguration;
        private bool _driveModeChangeInProgress;

        /// <summary>
        /// Initializes a new instance of the DriveModeService class.
        /// <para mode="guard">dataRepository != null</para>
        /// <para mode="guard">axisConfiguration != null</para>
        /// <para mode="guard">connectDevice != null</para>
        /// </summary>
        /// <param name="connectDevice">Connection to the device.</param>
        /// <param name="dataRepository">The repository that is used to get all drive mode and control type combinations.</param>
        /// <param name="axisConfiguration">The axis configuration object.</param>
        public DriveModeService(IConnectDevice connectDevice, IDataRepository dataRepository, IAxisConfiguration axisConfiguration)
        {
            _connectDevice = connectDevice;
            _dataRepository = dataRepository;
            _axisConfiguration = axisConfiguration;
        }

        /// <summary>
        /// Gets a list of all available drive modes from the main axis and any slot devices.
        /// </summary>
        public IEnumerable<DriveModes> AvailableDriveModes
        {
            get
            {
                var availableDriveControlMaps = _dataRepository.GetDriveModeControlTypeMap();

                // Reading Family.Value throws if the family has no value.
                int currentDriveFamilyId = _connectDevice.Classifier.Family.Value;
                // Keeps only the maps that allow the current control type and match the drive
                // family, then groups by mode so each mode appears once.
                var drivesAvailable = from x in availableDriveControlMaps
                                      where x.ControlTypeMap[_axisConfiguration.CurrentControlType] && x.DriveFamilyID == currentDriveFamilyId
                                      group x by x.DriveMode into modes
                                      select modes.Key;

                // The query is deferred, so it is evaluated each time it is enumerated, using the
                // control type at that moment.
                return drivesAvailable;
            }
        }

        /// <summary>
        /// Event that is raised before the actual drive mode change.
        /// </summary>
        public event EventHandler DriveModeChanging;

        /// <summary>
        /// Event that is raised after the drive mode has been changed.
        /// </summary>
        public event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;

        /// <summary>
        /// Changes the drive mode.
        /// </summary>
        /// <param name="driveMode">Drive mode to change</param>
        public void ChangeDriveMode(DriveModes driveMode)
        {
            try
            {
                // The changing event is always raised, even when the requested mode is not found
                // or is already active.
                DriveModeChanging?.Invoke(this, EventArgs.Empty);

                DriveModeChangeInProgress = true;
                // The result is null if the device lists no mode with this value. It is still
                // passed to SetMode.
                FenveZa.Devices.IMode mode = _connectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == (int)driveMode);
                bool modeResult = _connectDevice.SetMode(mode, _connectDevice.Region, DefaultScope.SaveFixedParameters);

                RaiseDriveModeChangeCompleted(modeResult, driveMode);
            }
            finally
            {
                // The finally block clears the flag even if SetMode or a handler throws. If the
                // changing event handler throws, the flag is never set.
                DriveModeChangeInProgress = false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a drive mode change is in progress.
        /// </summary>
        public bool DriveModeChangeInProgress
        {
            get { return _driveModeChangeInProgress; }
            private set { SetProperty(ref _driveModeChangeInProgress, value); }
        }

        private void RaiseDriveModeChangeCompleted(bool success, DriveModes driveMode)
        {
            var eventArgs = success
                ? DriveModeChangeCompletedEventArgs.Success(driveMode)
                : DriveModeChangeCompletedEventArgs.Failure(driveMode);
            DriveModeChangeCompleted?.Invoke(this, eventArgs);
        }
    }
}
