using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Trips;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Setup.Tools;
using FenveZa.Setup.ViewModels;
using NLog;

namespace FenveZa.Setup.Controls.Devices.DriveDiagnosticsView.ViewModels
{
    /// <summary>
    /// The drive diagnostics view's model: the workspace drive (whose overview sections the view shows), its health
    /// as a status and the drive's trip log, read and monitored while the view is visible. A drive with no trip log
    /// shows empty entries.
    /// </summary>
    public class DriveDiagnosticsViewModel : PropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Entries an empty trip log shows (chosen: the trip log of the drives in the tree holds ten).
        /// </summary>
        internal const int EmptyTripLogEntries = 10;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private IDriveTripLog _tripLog;
        private IEnumerable<ITripEvent> _tripLogEntries;
        private IDriveHealth _driveHealth;
        private bool _visible;

        public DriveDiagnosticsViewModel(IWorkspaceDrive workspaceDrive)
        {
            WorkspaceDrive = workspaceDrive;
            _driveHealth = workspaceDrive?.DriveHealth;
            if (_driveHealth != null)
            {
                _driveHealth.PropertyChanged += OnDriveHealthChanged;
            }

            LoadTripLog();
        }

        public IWorkspaceDrive WorkspaceDrive { get; }

        public IDriveHealth DriveHealth => _driveHealth;

        /// <summary>
        /// The drive's trip log, newest first.
        /// </summary>
        public IEnumerable<ITripEvent> TripLog
        {
            get => _tripLogEntries;
            private set => SetField(ref _tripLogEntries, value);
        }

        /// <summary>
        /// Tripped is an error, an active alarm a warning, a healthy drive OK; without health there is no status.
        /// </summary>
        public CTStatus Status =>
            _driveHealth == null ? CTStatus.None :
            _driveHealth.IsTripped ? CTStatus.Error :
            _driveHealth.IsAlarmActive ? CTStatus.Warning :
            _driveHealth.IsHealthy ? CTStatus.OK : CTStatus.None;

        /// <summary>
        /// Reads the trip log when the view shows and monitors it while it stays shown.
        /// </summary>
        public void ViewVisibilityChanged(bool visible)
        {
            _visible = visible;
            _tripLog?.SetMonitoring(visible);
            if (visible)
            {
                RefreshTripLog();
            }
        }

        /// <summary>
        /// The drive's parameters follow its mode, so its trip log is taken again.
        /// </summary>
        public void OnDriveModeChanged()
        {
            LoadTripLog();
            OnPropertyChanged(nameof(Status));
        }

        /// <summary>
        /// Stops monitoring and lets go of the drive's health and trip log (the view unloads its bindings with it).
        /// </summary>
        public void Deactivate(bool unloadBindings)
        {
            if (_driveHealth != null)
            {
                _driveHealth.PropertyChanged -= OnDriveHealthChanged;
                _driveHealth = null;
            }

            ReleaseTripLog();
            TripLog = TripHelper.EmptyTripLog(EmptyTripLogEntries);
            OnPropertyChanged(nameof(DriveHealth));
            OnPropertyChanged(nameof(Status));
        }

        public void Dispose()
        {
            Deactivate(unloadBindings: true);
        }

        private void LoadTripLog()
        {
            ReleaseTripLog();
            var device = WorkspaceDrive?.Device;
            // As the workspace drive takes the drive's health: a drive whose diagnostics data device support lacks has
            // no trip log (logged).
            try
            {
                _tripLog = device?.GetDriveTripLog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            if (_visible)
            {
                _tripLog?.SetMonitoring(true);
            }

            RefreshTripLog();
        }

        private void RefreshTripLog()
        {
            if (_tripLog?.TripLog.Length > 0)
            {
                _tripLog.Refresh();
                TripLog = _tripLog.TripLog;
            }
            else
            {
                TripLog = TripHelper.EmptyTripLog(EmptyTripLogEntries);
            }
        }

        private void ReleaseTripLog()
        {
            _tripLog?.SetMonitoring(false);
            (_tripLog as IDisposable)?.Dispose();
            _tripLog = null;
        }

        private void OnDriveHealthChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Status));
        }
    }
}
