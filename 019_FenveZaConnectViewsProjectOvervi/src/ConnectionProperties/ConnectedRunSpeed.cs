/*
 * Shows the drive's current speed as text, built from the monitored value and the parameter's unit
 * symbol. The speed parameter is picked from the drive mode, first in the constructor and again on
 * each ChangeMode. The parameter is only registered with the value monitor while IsRunState is
 * true. Initialise stores that monitor, so it must run before IsRunState is set to true or
 * ChangeMode is called with a monitored parameter already in place. Leaving the run state removes
 * the monitor and clears the unit and the caption.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    internal class ConnectedRunSpeed : SimpleMonitoredProperty
    {
        private readonly IDrive _drive;
        private IValueMonitor _valueMonitor;
        private bool _isRunState;
        private string _unitSymbol;

        public ConnectedRunSpeed(IDrive drive)
        {
            _drive = drive;
            ChangeMode(drive.Mode);
        }

        public string RunSpeedCaption { get; private set; }

        /// <summary>
        /// The setter acts only on a real change, so setting true twice does not add the monitor
        /// twice. The unit symbol is read from the drive when monitoring starts, not on every
        /// update.
        /// </summary>
        public bool IsRunState
        {
            get { return _isRunState; }
            set
            {
                if (_isRunState != value)
                {
                    Logger.Debug("Changing run state to {0}", value);
                    if (value)
                    {
                        if (MonitoredParameterNumber != null)
                        {
                            _valueMonitor.AddMonitor(MonitoredParameterNumber);
                            IParameter speedParameter = _drive.Parameter(MonitoredParameterNumber.Menu, MonitoredParameterNumber.Parameter);
                            if (speedParameter != null)
                            {
                                _unitSymbol = speedParameter.UnitSymbol;
                            }
                        }
                    }
                    else
                    {
                        if (MonitoredParameterNumber != null)
                        {
                            _valueMonitor.RemoveMonitor(MonitoredParameterNumber);
                        }
                        _unitSymbol = null;
                        RunSpeedCaption = null;
                    }

                    _isRunState = value;
                }
            }
        }

        /// <summary>
        /// A null mode is ignored. Any current monitor is removed first, so the old speed parameter
        /// stops reporting before the number is replaced.
        /// </summary>
        public void ChangeMode(FenveZa.Devices.IMode mode)
        {
            if (mode == null)
            {
                return;
            }

            Logger.Trace("Changing drive mode to " + mode.Caption);
            if (MonitoredParameterNumber != null)
            {
                _valueMonitor.RemoveMonitor(MonitoredParameterNumber);
            }

            string monitoredParameterName;
            // Open loop uses motor rpm, both RFC modes use speed feedback, and regen uses output
            // frequency. Any other mode has no speed parameter.
            switch ((Common.Devices.DriveModes) mode.Value)
            {
                case Common.Devices.DriveModes.OpenLoop:
                    monitoredParameterName = "MotorRpm";
                    break;
                case Common.Devices.DriveModes.RfcA:
                case Common.Devices.DriveModes.RfcS:
                    monitoredParameterName = "SpeedFeedback";
                    break;
                case Common.Devices.DriveModes.Regen:
                    monitoredParameterName = "OutputFrequency";
                    break;
                default:
                    monitoredParameterName = null;
                    break;
            }

            // If the mode is unknown or the drive lacks the named parameter,
            // MonitoredParameterNumber keeps its previous value.
            if (monitoredParameterName != null)
            {
                var speedParameter = _drive.Parameter(monitoredParameterName);
                if (speedParameter != null)
                {
                    MonitoredParameterNumber = new ParameterNumber(speedParameter);
                }
            }
        }

        /// <summary>
        /// Stores the monitor without adding anything to it. Monitoring starts only when IsRunState
        /// becomes true.
        /// </summary>
        public override void Initialise(IValueMonitor valueMonitor)
        {
            _valueMonitor = valueMonitor;
        }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);
            // For example, if the value prints as 1500 and the unit is rpm, the caption is "1500
            // rpm". A null unit gives "1500 " with a trailing space.
            RunSpeedCaption = string.Format("{0} {1}", newValue, _unitSymbol);
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
