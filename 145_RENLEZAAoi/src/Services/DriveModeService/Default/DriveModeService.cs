using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Services.DriveModeService.Default
{
    /// <summary>
    /// Service for changing the drive mode and getting the available drive modes.
    /// </summary>
    public sealed class DriveModeService : BindableBase, IDriveModeService
    {
        private readonly IConnectDevice _connectDevice;
        private bool _driveModeChangeInProgress;

        /// <summary>
        /// Initializes a new instance of the DriveModeService class.
        /// <para mode="guard">connectDevice != null</para>
        /// </summary>
        /// <param name="connectDevice">Connection to the device.</param>
        public DriveModeService(IConnectDevice connectDevice)
        {
            _connectDevice = connectDevice;
        }

        /// <summary>
        /// Gets a list of all available drive modes from the main axis and any slot devices.
        /// </summary>
        public IEnumerable<DriveModes> AvailableDriveModes
        {
            // Lists every mode the device reports, cast straight to DriveModes, with no family or
            // control-type filter.
            get { return _connectDevice.UnderlyingDevice.Modes.Select(m => (DriveModes)m.Value); }
        }

        /// <summary>
        /// Changes the drive mode.
        /// </summary>
        /// <param name="driveMode">Drive mode to change</param>
        public void ChangeDriveMode(DriveModes driveMode)
        {
            try
            {
                var mode = _connectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == (int)driveMode);

                // Returning here for an unknown mode or the current mode raises no events. The
                // finally block still resets the flag, which is already false.
                if (mode == null || _connectDevice.Mode.Equals(mode))
                {
                    return;
                }

                // This is raised only after the early return, so handlers run only when a real
                // change is about to be attempted.
                DriveModeChanging?.Invoke(this, EventArgs.Empty);

                DriveModeChangeInProgress = true;
                bool modeResult = _connectDevice.SetMode(mode, _connectDevice.Region, DefaultScope.SaveFixedParameters);

                // Completion is raised while the flag is still true, so handlers see the change as
                // in progress.
                RaiseDriveModeChangeCompleted(modeResult, driveMode);
            }
            finally
            {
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

        /// <summary>
        /// Event that is raised before the actual drive mode change.
        /// </summary>
        public event EventHandler DriveModeChanging;

        /// <summary>
        /// Event that is raised after the drive mode has been changed.
        /// </summary>
        public event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;

        private void RaiseDriveModeChangeCompleted(bool success, DriveModes driveMode)
        {
            var eventArgs = success
                ? DriveModeChangeCompletedEventArgs.Success(driveMode)
                : DriveModeChangeCompletedEventArgs.Failure(driveMode);
            DriveModeChangeCompleted?.Invoke(this, eventArgs);
        }
    }
}
