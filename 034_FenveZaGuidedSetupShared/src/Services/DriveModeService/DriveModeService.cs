using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.Services.DriveModeService
{
    /// <summary>
    /// Changes the drive mode and lists the modes the device offers.
    /// </summary>
    public sealed class DriveModeService : BindableBase, IDriveModeService
    {
        private readonly IConnectDevice _connectDevice;
        private bool _driveModeChangeInProgress;

        public DriveModeService(IConnectDevice connectDevice)
        {
            _connectDevice = connectDevice;
        }

        public event EventHandler DriveModeChanging;

        public event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;

        public IEnumerable<DriveModes> AvailableDriveModes
        {
            get { return _connectDevice.UnderlyingDevice.Modes.Select(m => (DriveModes)m.Value); }
        }

        public bool DriveModeChangeInProgress
        {
            get { return _driveModeChangeInProgress; }
            private set { SetProperty(ref _driveModeChangeInProgress, value); }
        }

        public void ChangeDriveMode(DriveModes driveMode)
        {
            try
            {
                var mode = _connectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == (int)driveMode);

                // An unknown mode or the current mode is no change: no events are raised.
                if (mode == null || _connectDevice.Mode.Equals(mode))
                {
                    return;
                }

                DriveModeChanging?.Invoke(this, EventArgs.Empty);

                DriveModeChangeInProgress = true;
                // The sibling setups ask for a scope that keeps the fixed parameters (SaveFixedParameters),
                // which FenveZa.Devices.DefaultScope does not hold; Drive is the default scope of SetMode.
                bool modeResult = _connectDevice.SetMode(mode, _connectDevice.Region, DefaultScope.Drive);

                DriveModeChangeCompleted?.Invoke(this, modeResult
                    ? DriveModeChangeCompletedEventArgs.Success(driveMode)
                    : DriveModeChangeCompletedEventArgs.Failure(driveMode));
            }
            finally
            {
                DriveModeChangeInProgress = false;
            }
        }
    }
}
