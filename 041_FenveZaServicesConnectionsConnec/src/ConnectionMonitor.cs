using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;
using System.ComponentModel;
using System.Threading;
using FenveZa.CommsServer;

namespace FenveZa.Services.Connections.ConnectionManager
{
    /// <summary>
    /// Provides a connection monitor that uses a drive (or option) connection to monitor a nodes connection status
    /// </summary>
    public sealed class ConnectionMonitor : IConnectionMonitor, IDisposable
    {
        static readonly Logger _log = LogManager.GetCurrentClassLogger();
        #region Private Fields

        private IValueMonitor _valueMonitor;
        private ConnectionStatus _status;

        private const int DefaultDriveMonitorMenu = 0;
        private const int DefaultDriveMonitorPar = 1;
        /// <summary>
        /// Slot addresses are watched on parameter 10.101, drives on 0.1.
        /// </summary>
        private const int DefaultOptionMonitorMenu = 10;
        private const int DefaultOptionMonitorPar = 101;

        private Timer _deferredActionTimer;

        private AsyncOperation _asyncOperation;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the settings for the monitor
        /// </summary>
        public ConnectionSettings Settings { get; private set; }

        /// <summary>
        /// Gets the current connection status
        /// </summary>
        public ConnectionStatus Status
        {
            get
            {
                return _status;
            }
            private set
            {
                if (value != _status)
                {
                    _status = value;
                    // CommsLoss is held back by the timer and raised later if it persists. Any
                    // other status is raised at once and cancels a pending comms loss report.
                    if (_status == ConnectionStatus.CommsLoss && CommsLostHoldoff > 0)
                    {
                        _log.Info("Connection monitor comms lost - deferring for {0}ms", CommsLostHoldoff);
                        _deferredActionTimer.Change(CommsLostHoldoff, -1);
                    }
                    else
                    {
                        _log.Info("Connection monitor status change. New status: {0}", value);
                        // The timer exists only after Start and until Dispose, so it is touched
                        // only when present.
                        if (_deferredActionTimer != null)
                        {
                            // In case it's running
                            _deferredActionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        }
                        ConnectionStatusChanged?.Invoke(this, EventArgs.Empty);
                    }

                }
            }
        }

        /// <summary>
        /// True if the monitor is running
        /// </summary>
        public bool IsMonitoring { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating the period that must elapse before reporting a CommsLoss event to subscribers
        /// of ConnectionStatusChanged events.
        /// </summary>
        public int CommsLostHoldoff { get; set; }
        #endregion

        #region Events

        /// <summary>
        /// Raised when the monitor changes status
        /// </summary>
        public event EventHandler ConnectionStatusChanged;

        #endregion

        #region Construction

        public ConnectionMonitor(ConnectionSettings settings, int commsLostHoldoff = 1000)
        {
            Settings = settings;
            Settings.ConnectionSettingsChanged += OnCommsAddressChanged;
            this.CommsLostHoldoff = commsLostHoldoff;
            _asyncOperation = AsyncOperationManager.CreateOperation(null);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Starts monitoring the connection
        /// </summary>
        public void Start()
        {
            var monitorParameter = GetMonitorParameter();
            if (monitorParameter != null && !IsMonitoring)
            {
                // Sets the field directly so starting does not raise a change event.
                _status = ConnectionStatus.Online;

                // Create the timer
                //one time initiate, wait Timeout.Infinite
                if (_deferredActionTimer == null)
                {
                    _deferredActionTimer = new Timer((s) => DeferredRaiseCommsLossStatusChange());
                }

                // Create the value monitor if it doesn't already exist (e.g. if we've suspended it with monitoring enabled)
                if (_valueMonitor == null)
                {
                    if (Settings.TargetCommsProtocol == TargetCommsProtocol.CMP)
                    {
                        _valueMonitor = new CMP.CMPValueMonitor(Settings);
                    }
                    else
                    {
                        _valueMonitor = new eCMP.ECMPValueMonitor(Settings);
                    }
                }

                // Subscribes on every Start; Stop does not unsubscribe, so each restart adds
                // another handler to a reused value monitor.
                _valueMonitor.ParameterValueReturn += ValueMonitorParameterValueReturn;
                _valueMonitor.Start();
                // Polls the monitor parameter at a rate of 100 on the value monitor.
                _valueMonitor.AddMonitor(monitorParameter.Menu, monitorParameter.Parameter, 100);

                IsMonitoring = true;
                _log.Info("Started connection monitor for node {0}. Parameter=#{1}.{2}. Comms lost holdoff={3}", Settings.Address, monitorParameter.Menu, monitorParameter.Parameter, CommsLostHoldoff);
            }
        }

        /// <summary>
        /// Stops monitoring the connection
        /// </summary>
        public void Stop()
        {
            if (IsMonitoring)
            {
                _valueMonitor.Stop();
                if (_deferredActionTimer != null)
                {
                    // Stop the timer, no more events for now
                    _deferredActionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }

                IsMonitoring = false;
                // Going Offline raises ConnectionStatusChanged, which the centre pushes to all
                // connections on the address.
                Status = ConnectionStatus.Offline;
                _log.Info("Stopped connection monitor for node {0}", Settings.Address);
            }
        }

        /// <summary>
        /// This method should be called when external processes need to draw the connection monitor attention (quicker) to a 
        /// loss of communications
        /// </summary>
        public void ReportCommsLoss()
        {
            // Takes effect only while monitoring; _valueMonitor is null before the first Start and
            // after Dispose.
            if (!IsMonitoring || _valueMonitor == null)
            {
                return;
            }
            Status = ConnectionStatus.CommsLoss;
            // Force immediate monitor check
            var monitorParameter = GetMonitorParameter();
            // Removing and re-adding the parameter forces a fresh poll rather than waiting for the
            // next interval.
            _valueMonitor.RemoveMonitor(monitorParameter.Menu, monitorParameter.Parameter);
            _valueMonitor.AddMonitor(monitorParameter.Menu, monitorParameter.Parameter, 100);
            _valueMonitor.Start();
        }

        private ParameterID GetMonitorParameter()
        {
            // Any slot above 0 is treated as an option module.
            if (Settings.Address.Slot > 0)
            {
                return new ParameterID(DefaultOptionMonitorMenu, DefaultOptionMonitorPar);
            }
            return new ParameterID(DefaultDriveMonitorMenu, DefaultDriveMonitorPar);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_valueMonitor != null)
            {
                _valueMonitor.Stop();
                _valueMonitor.Dispose();
                _valueMonitor = null;
            }
            if (_deferredActionTimer != null)
            {
                _deferredActionTimer.Dispose();
                _deferredActionTimer = null;
            }
            Settings.ConnectionSettingsChanged -= OnCommsAddressChanged;
            _asyncOperation.OperationCompleted();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Restarting picks up the new address in the same settings object.
        /// </summary>
        private void OnCommsAddressChanged(object sender, EventArgs e)
        {
            if (IsMonitoring)
            {
                _log.Info("Restarting connection monitor to node {0} due to address change", Settings.Address);
                Stop();
                Start();
            }
        }


        #endregion

        #region CMP Reponse Handling
        private void ValueMonitorParameterValueReturn(int menuNumber, int parameterNumber, PValue value)
        {
            // Port or create connection errors mean comms loss; any other reply, including other
            // errors, counts as Online.
            Status = value.Status == CMPStatus.T_CONNECTION_PORT || value.Status == CMPStatus.T_CONNECTION_CREATE ? ConnectionStatus.CommsLoss : ConnectionStatus.Online;
        }

        /// <summary>
        /// Runs on a timer thread; it rechecks the status because it may have recovered during the
        /// holdoff.
        /// </summary>
        private void DeferredRaiseCommsLossStatusChange()
        {
            // Still comms lost?
            if (_status == ConnectionStatus.CommsLoss)
            {
                // Posts to the context captured at construction so subscribers are raised there,
                // not on the timer thread.
                _asyncOperation.Post((obj) => ConnectionStatusChanged?.Invoke(this, EventArgs.Empty), null);
            }
        }

        #endregion

    }
}
