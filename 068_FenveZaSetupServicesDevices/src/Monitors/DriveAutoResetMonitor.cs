using System.ComponentModel;
using FenveZa.Parameters;
using FenveZa.Setup.Monitoring;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    /// <summary>
    /// Reports when the tripped drive will reset itself: while DriveStatus is 9 (tripped, as for
    /// <see cref="DriveTripMonitor"/>) and the drive's number of auto-reset attempts is above zero.
    /// The parameter names are chosen (the tree gives none). The drive setup workspace pauses it while
    /// a transfer runs on the drive.
    /// </summary>
    public sealed class DriveAutoResetMonitor : DeviceMonitorBase
    {
        private const int Tripped = 9;

        private IParameter _driveStatus;
        private IParameter _attempts;
        private bool _isAutoResetPending;

        public DriveAutoResetMonitor(FenveZa.Devices.IDevice device) : base(device)
        {
            GetParameters();
        }

        public bool IsAutoResetPending
        {
            get { return _isAutoResetPending; }
            private set
            {
                if (value != _isAutoResetPending)
                {
                    _isAutoResetPending = value;
                    OnPropertyChanged(nameof(IsAutoResetPending));
                }
            }
        }

        /// <summary>
        /// The drive's delay before it resets itself, as the drive shows it (null without the parameter).
        /// </summary>
        public IParameter AutoResetDelayParameter { get; private set; }

        public override void StartMonitoring()
        {
            foreach (var parameter in new[] { _driveStatus, _attempts })
            {
                if (parameter != null)
                {
                    parameter.PropertyChanged += OnParameterPropertyChanged;
                    parameter.SetMonitoring(this, true);
                }
            }
            State = MonitorState.Active;
            Check();
        }

        public override void StopMonitoring()
        {
            foreach (var parameter in new[] { _driveStatus, _attempts })
            {
                if (parameter != null)
                {
                    parameter.PropertyChanged -= OnParameterPropertyChanged;
                    parameter.SetMonitoring(this, false);
                }
            }
            IsAutoResetPending = false;
            State = MonitorState.NotActive;
        }

        protected override void GetParameters()
        {
            _driveStatus = Device.Parameter("DriveStatus");
            _attempts = Device.Parameter("NumberOfAutoResetAttempts");
            AutoResetDelayParameter = Device.Parameter("AutoResetDelay");
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                Check();
            }
        }

        private void Check()
        {
            IsAutoResetPending = _driveStatus != null && _attempts != null
                && _driveStatus.Value.AsInt == Tripped && _attempts.Value.AsInt > 0;
        }
    }
}
