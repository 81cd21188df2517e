/*
 * Lists and switches the connected drive's operating modes, mapping between the device's mode
 * entries and the DriveModes enum by their integer value. A change marks itself as in progress for
 * its whole duration. It then asks the device to set the mode in the device's current region and
 * reports success or failure through an event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ViewModels;
using FenveZa.Common.Devices;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;

namespace RENLEZA.Aoi.Services.DriveModeService.F600
{
    public sealed class DriveModeService : BindableBase, IDriveModeService
    {
        private readonly IConnectDevice _connectDevice;

        private bool _driveModeChangeInProgress;

        [DebuggerStepThrough]
        public DriveModeService(IConnectDevice connectDevice)
        {
            _connectDevice = connectDevice;
        }

        /// <summary>
        /// Each value is cast straight from a device mode's integer Value; the sequence is lazy, so
        /// it reads the device's mode list again on every enumeration.
        /// </summary>
        public IEnumerable<DriveModes> AvailableDriveModes
        {
            get
            {
                var driveModes = _connectDevice.UnderlyingDevice.Modes.Select(m => (DriveModes)m.Value);
                return driveModes;
            }
        }

        /// <summary>
        /// If no device mode has the requested value, or that mode is already current, the method
        /// returns without raising DriveModeChangeCompleted. The finally block still clears the
        /// in-progress flag in every case, including when SetMode throws.
        /// </summary>
        public void ChangeDriveMode(DriveModes driveMode)
        {
            try
            {
                DriveModeChangeInProgress = true;
                var selectedMode = _connectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == (int)driveMode);
                if (selectedMode == null || _connectDevice.Mode.Equals(selectedMode))
                {
                    return;
                }

                var success = _connectDevice.SetMode(selectedMode, _connectDevice.Region);

                RaiseDriveModeChangeCompleted(success, driveMode);
            }
            finally
            {
                DriveModeChangeInProgress = false;
            }
        }

        public bool DriveModeChangeInProgress
        {
            get { return _driveModeChangeInProgress; }
            private set { SetProperty(ref _driveModeChangeInProgress, value); }
        }

        public event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;

        private void RaiseDriveModeChangeCompleted(bool success, DriveModes driveMode)
        {
            var eventArgs = success ? DriveModeChangeCompletedEventArgs.Success(driveMode) : DriveModeChangeCompletedEventArgs.Failure(driveMode);
            DriveModeChangeCompleted?.Invoke(this, eventArgs);
        }
    }
}
