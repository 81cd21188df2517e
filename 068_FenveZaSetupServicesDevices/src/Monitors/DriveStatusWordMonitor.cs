/*
 * Holds two drive parameters, each fetched by a numeric address pair, and registers this monitor
 * with them or unregisters it as monitoring starts and stops. The parameters are looked up once
 * from the constructor and exposed publicly; the monitor itself derives nothing from their values.
 */
using FenveZa.Parameters;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public sealed class DriveStatusWordMonitor : DeviceMonitorBase
    {
        #region Constructors

        public DriveStatusWordMonitor(FenveZa.Devices.IDevice device) : base(device)
        {
            GetParameters();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The setter raises a change only when object.Equals finds a different parameter, so a
        /// lookup that returns the same instance stays silent.
        /// </summary>
        public IParameter StatusWordParameter
        {
            get { return _statusWordParameter; }
            private set
            {
                if (object.Equals(value, _statusWordParameter))
                    return;
                _statusWordParameter = value;
                OnPropertyChanged(nameof(StatusWordParameter));
            }
        }

        public IParameter SequencerStateMachineInputs
        {
            get { return _sequencerStateMachineInputs; }
            private set
            {
                if (object.Equals(value, _sequencerStateMachineInputs))
                    return;
                _sequencerStateMachineInputs = value;
                OnPropertyChanged(nameof(SequencerStateMachineInputs));
            }
        }

        #endregion

        #region Public methods

        public override void StartMonitoring()
        {
            StartParameterMonitors();
            // State becomes Active even if neither parameter was found.
            State = MonitorState.Active;
        }

        /// <summary>
        /// Unregisters both parameters; the parameter properties stay set, so a later
        /// StartMonitoring can reuse them.
        /// </summary>
        public override void StopMonitoring()
        {
            StopParameterMonitors();
            State = MonitorState.NotActive;
        }

        #endregion

        #region Private Methods

        protected override void GetParameters()
        {
            // Either lookup may return null; start and stop skip a null parameter through the
            // null-conditional calls.
            StatusWordParameter = Device.Parameter(10, 40);
            SequencerStateMachineInputs = Device.Parameter(6, 11);
        }

        private void StartParameterMonitors()
        {
            StatusWordParameter?.SetMonitoring(this, true);
            SequencerStateMachineInputs?.SetMonitoring(this, true);
        }

        private void StopParameterMonitors()
        {
            StatusWordParameter?.SetMonitoring(this, false);
            SequencerStateMachineInputs?.SetMonitoring(this, false);
        }

        #endregion

        private IParameter _statusWordParameter;
        private IParameter _sequencerStateMachineInputs;
    }
}
