/*
 * Tracks whether a drive is active by watching bit 0 of the parameter found through the
 * SeqStateMachineInputs macro, and lets callers disable the drive and enable it again. The
 * constructor gets an IDriveProxy from Core.DeviceServices and looks up the watched parameter
 * once. StartMonitoring subscribes to that parameter's Value changes and recomputes IsDriveActive
 * through SetStates; StopMonitoring unsubscribes and forces IsDriveActive to false. DisableDrive
 * writes through the proxy's control-word override and the DriveEnable parameter, and records
 * success in MonitorDisabledDrive. EnableDrive acts only while that flag is set: it undoes both
 * writes and clears the flag.
 */
using System.ComponentModel;
using FenveZa.Diagnostics;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Services.Devices.Proxies;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public sealed class DriveActiveMonitor : DeviceMonitorBase
    {
        #region Constructors

        public DriveActiveMonitor(FenveZa.Devices.IDevice device) : base(device)
        {
            // The proxy is fetched once here and shared by EnableDrive and DisableDrive.
            DriveProxy = Core.DeviceServices.GetDeviceProxy<IDriveProxy>(device);

            GetParameters();
        }

        #endregion

        #region Constants

        /// <summary>
        /// Looked up through Device.Parameter on every enable or disable call rather than cached.
        /// </summary>
        private const string DriveEnableMacro = "DriveEnable";
        private const string DriveActiveMacro = "SeqStateMachineInputs";

        #endregion

        #region Private properties

        private IDriveProxy DriveProxy { get; }

        #endregion

        #region Public monitoring properties

        public bool IsDriveActive
        {
            get
            {
                return _isDriveActive;
            }
            private set
            {
                if (value != _isDriveActive)
                {
                    _isDriveActive = value;
                    OnPropertyChanged(nameof(IsDriveActive));
                }
            }
        }

        /// <summary>
        /// Set by DisableDrive when either of its writes succeeds and cleared by EnableDrive;
        /// EnableDrive does nothing while it is false.
        /// </summary>
        public bool MonitorDisabledDrive
        {
            get
            {
                return _monitorDisabledDrive;
            }
            private set
            {
                if (value != _monitorDisabledDrive)
                {
                    _monitorDisabledDrive = value;
                    OnPropertyChanged(nameof(MonitorDisabledDrive));
                }
            }
        }

        #endregion

        #region Public methods

        public override void StartMonitoring()
        {
            // With no parameter found, State still becomes Active, but SetStates leaves
            // IsDriveActive false.
            if (_driveActiveParameter != null)
            {
                _driveActiveParameter.PropertyChanged += OnParameterPropertyChanged;
                _driveActiveParameter.SetMonitoring(this, true);
            }
            State = MonitorState.Active;
            // Evaluates the current value at once, so IsDriveActive is correct before any change
            // event arrives.
            SetStates();
        }

        public override void StopMonitoring()
        {
            if (_driveActiveParameter != null)
            {
                _driveActiveParameter.PropertyChanged -= OnParameterPropertyChanged;
                _driveActiveParameter.SetMonitoring(this, false);
            }

            IsDriveActive = false;
            State = MonitorState.NotActive;
        }

        public bool EnableDrive()
        {
            if (MonitorDisabledDrive)
            {
                // Turns the control-word override off first; a failed write is only logged, and
                // the method still sets DriveEnable and clears the flag.
                if (!DriveProxy.WriteControlWordOverrideEnable(false, true))
                {
                    Logger.Warn("Failed to write Control Word Override Enable");
                }
                IParameter param = Device.Parameter(DriveEnableMacro);
                if (param != null && param.SetValue(true) != ValueStatus.Success)
                {
                    Logger.Warn("Failed to write DriveEnable");
                }
                MonitorDisabledDrive = false;
            }
            return false;
        }

        public bool DisableDrive()
        {
            // Enables the override, then writes every override bit false; && skips the second
            // write if the first fails, and only two successes set the flag.
            if (DriveProxy.WriteControlWordOverrideEnable(true, true) && DriveProxy.WriteControlWordOverride(false, false, false, false, false, false, false, false, false, false, false, false))
            {
                MonitorDisabledDrive = true;
            }

            // Runs whatever the proxy writes returned, so either path can set the flag; the
            // returned flag also stays true from an earlier successful call.
            IParameter param = Device.Parameter(DriveEnableMacro);
            if (param != null && param.SetValue(false) == ValueStatus.Success)
            {
                MonitorDisabledDrive = true;
            }

            return MonitorDisabledDrive;
        }

        #endregion

        #region Protected methods

        protected override void GetParameters()
        {
            _driveActiveParameter = Device.Parameter(DriveActiveMacro);
        }

        #endregion

        #region Private methods

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                SetStates();
            }
        }

        private void SetStates()
        {
            IsDriveActive = _driveActiveParameter != null && FinalEnableActive(_driveActiveParameter);
        }

        private bool FinalEnableActive(IParameter activeParameter)
        {
            // Only bit 0 counts: a value of 5 (binary 101) gives true, and 4 (binary 100) gives
            // false.
            return (activeParameter.Value.AsInt & 0x1) == 0x1;
        }

        #endregion

        #region Private properties

        private bool _isDriveActive;
        private IParameter _driveActiveParameter;
        private bool _monitorDisabledDrive;

        #endregion
    }
}
