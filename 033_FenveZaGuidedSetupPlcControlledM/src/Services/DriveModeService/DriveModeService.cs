/*
 * Lists the drive modes allowed for the connected drive's family under the axis's current control
 * type, and switches the drive into one of them. A mode change first raises DriveModeChanging,
 * then sets DriveModeChangeInProgress while the device call runs. It reports success or failure
 * through DriveModeChangeCompleted and clears the in-progress flag in a finally block, even when
 * the call throws.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.DriveModeService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Common.Devices;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
    using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup;

    /// <summary>
    /// Offers the drive modes that the drive's family allows for the control type chosen, and
    /// changes the drive mode keeping the fixed parameters.
    /// </summary>
    public sealed class DriveModeService : BindableBase, IDriveModeService
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IControlTypeMapDataRepository _dataRepository;
        private readonly IAxisConfiguration _axisConfiguration;
        /// <summary>
        /// Backing field for DriveModeChangeInProgress. It is changed only through the private
        /// setter, so each change raises a property notification.
        /// </summary>
        private bool _driveModeChangeInProgress;

        public DriveModeService(IConnectDevice connectDevice, IControlTypeMapDataRepository dataRepository, IAxisConfiguration axisConfiguration)
        {
            _connectDevice = connectDevice;
            _dataRepository = dataRepository;
            _axisConfiguration = axisConfiguration;
        }

        public event EventHandler DriveModeChanging;

        public event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;

        public IEnumerable<DriveModes> AvailableDriveModes
        {
            get
            {
                var familyId = _connectDevice.Classifier.Family.Value;
                // Keeps the map rows of this family whose control type map allows the current
                // control type. Distinct drops a mode listed by more than one row.
                return _dataRepository.GetDriveModeControlTypeMap()
                    .Where(x => x.DriveFamilyID == familyId && x.ControlTypeMap[_axisConfiguration.CurrentControlType])
                    .Select(x => x.DriveMode)
                    .Distinct();
            }
        }

        public bool DriveModeChangeInProgress
        {
            get => _driveModeChangeInProgress;
            private set => SetProperty(ref _driveModeChangeInProgress, value);
        }

        public void ChangeDriveMode(DriveModes driveMode)
        {
            try
            {
                DriveModeChanging?.Invoke(this, EventArgs.Empty);
                DriveModeChangeInProgress = true;
                // Finds the device mode by its integer value. If the device offers no such mode,
                // null is passed on to SetMode.
                var mode = _connectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == (int)driveMode);
                // The SaveFixedParameters scope keeps fixed parameters across the mode change. The
                // boolean result chooses between the success and failure event arguments.
                var modeResult = _connectDevice.SetMode(mode, _connectDevice.Region, DefaultScope.SaveFixedParameters);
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
