/*
 * Reports whether a drive is tripped by combining the DriveStatus parameter with the Trip0
 * parameter. Both are looked up in the constructor. StartMonitoring registers with them,
 * subscribes to their Value changes and checks at once, and every later change runs
 * CheckForChanges again. A trip is reported only when DriveStatus equals 9 and Trip0 is non-zero;
 * in that case Trip0's mnemonic caption becomes CurrentTripText.
 */
using System.ComponentModel;
using FenveZa.Parameters;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Telemetry;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public sealed class DriveTripMonitor : DeviceMonitorBase
    {
        #region Constructors

        public DriveTripMonitor(FenveZa.Devices.IDevice device) : base(device)
        {
            GetParameters();
        }

        #endregion

        #region Public monitoring properties

        /// <summary>
        /// Each real change is sent to telemetry before listeners are notified.
        /// </summary>
        public bool IsTripped
        {
            get { return _isTripped; }
            private set
            {
                if (value != _isTripped)
                {
                    _isTripped = value;
                    TelemetryProvider.AddEvent(nameof(IsTripped), value);
                    OnPropertyChanged(nameof(IsTripped));
                }
            }
        }

        public string CurrentTripText
        {
            get { return _currentTripText; }
            private set
            {
                if (value != _currentTripText)
                {
                    _currentTripText = value;
                    TelemetryProvider.AddEvent(nameof(CurrentTripText), value);
                    OnPropertyChanged(nameof(CurrentTripText));
                }
            }
        }
        public IParameter CurrentTripParameter { get; private set; }

        #endregion

        #region Public methods

        public override void StartMonitoring()
        {
            // Reset first, so a trip left from an earlier session is not reported if a parameter
            // is missing.
            IsTripped = false;

            if (CurrentTripParameter != null)
            {
                CurrentTripParameter.SetMonitoring(this, true);
                CurrentTripParameter.PropertyChanged += OnParameterPropertyChanged;
                // The result of GetValue is discarded; CheckForChanges below reads the Value
                // properties once both calls are done.
                CurrentTripParameter.GetValue();
            }

            if (_driveStatus != null)
            {
                _driveStatus.SetMonitoring(this, true);
                _driveStatus.PropertyChanged += OnParameterPropertyChanged;
                _driveStatus.GetValue();
            }
            CheckForChanges();
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                CheckForChanges();
            }
        }

        private void CheckForChanges()
        {
            // If either parameter is missing, nothing changes and IsTripped keeps the false set by
            // StartMonitoring.
            if (_driveStatus != null && CurrentTripParameter != null)
            {
                // DriveStatus 9 with Trip0 3 reports a trip with Trip0's caption; DriveStatus 9
                // with Trip0 0, or any other DriveStatus, reports no trip. CurrentTripText is not
                // cleared when the trip ends, so it keeps the last caption.
                if (_driveStatus.Value.AsInt == 9)
                {
                    if (CurrentTripParameter.Value.AsInt != 0)
                    {
                        CurrentTripText = CurrentTripParameter.MnemonicCaption;
                        IsTripped = true;
                    }
                    else
                    {
                        IsTripped = false;
                    }
                }
                else
                {
                    IsTripped = false;
                }
            }
        }

        public override void StopMonitoring()
        {
            if (CurrentTripParameter != null)
            {
                CurrentTripParameter.SetMonitoring(this, false);
                CurrentTripParameter.PropertyChanged -= OnParameterPropertyChanged;
            }

            if (_driveStatus != null)
            {
                _driveStatus.SetMonitoring(this, false);
                _driveStatus.PropertyChanged -= OnParameterPropertyChanged;
            }
            // Forced false after unsubscribing, so no trip stays visible once monitoring stops.
            IsTripped = false;
        }

        #endregion

        #region Protected methods

        protected override void GetParameters()
        {
            _driveStatus = Device.Parameter("DriveStatus");
            CurrentTripParameter = Device.Parameter("Trip0");
        }

        #endregion        

        #region Private properties

        private IParameter _driveStatus;
        private bool _isTripped;
        private string _currentTripText;

        #endregion        
    }
}
