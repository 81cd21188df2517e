using System;

using FenveZa.Connection;
using FenveZa.CommsServer;
using NLog;

namespace FenveZa.Services.Connections.ConnectionManager.CMP
{
    /// <summary>
    /// Provides connection monitoring for CMP comms.
    /// 
    /// A DataLoopUser is used that  monitors a parameter to check the connectivity.
    /// Uses Drive Monitor initially, because device specific settings would require identification
    /// of the drive.
    /// 
    /// For now, for most cases we will want a monitoring of peripherals that does not
    /// include the Communications Manager.
    /// </summary>
    public sealed class CMPConnectionMonitor : IConnectionMonitor
    {
        /// <summary>
        /// Watches link health by reading the drive monitor parameter in a data loop, and sets
        /// Status from whether each read succeeds.
        /// </summary>
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        private DataLoopUser _monitoringLoop;

        public event EventHandler ConnectionStatusChanged;

        public ConnectionSettings Settings { get; private set; }

        private ConnectionStatus _status;

        public ConnectionStatus Status 
        {
            get { return _status; }
            private set {
                if (value != _status)
                {
                    _log.Info("Connection monitor status change. New status: {0}", value);
                    _status = value;

                    var handler = ConnectionStatusChanged;
                    if (handler != null)
                    {
                        handler(this, System.EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsMonitoring { get; private set; }

        const int DefaultDriveMonitorMenu       = 10;      // Menu 10 is standard in all drives.
        const int DefaultDriveMonitorPar        = 101;     // Parameter 10.101 is Drive Monitor.

        public CMPConnectionMonitor(ConnectionSettings settings)
        {
            Settings = settings;
            Settings.ConnectionSettingsChanged += OnCommsAddressChanged;
        }

        public void Start()
        {
            ParameterID monitorParameter = GetMonitorParameter();

            // A null parameter turns Start into a no-op, and the IsMonitoring check stops a second
            // loop from being made.
            if (monitorParameter != null && !IsMonitoring)
            {
                // Create and start a dataloop.
                _monitoringLoop = new DataLoopUser();
                _monitoringLoop.ParameterUpdated += OnParameterUpdated;

                // The parameter is added and IsMonitoring set only after the loop starts. On
                // failure the loop is kept but IsMonitoring stays false, so a later Start makes a
                // new one.
                if(_monitoringLoop.Go(ConnectionHelpers.CreateProtocolObject(Settings)) == T_STATUS.OK)
                {
                    // Add a monitor parameter
                    _monitoringLoop.AddParameter(Settings.Address, monitorParameter);
                    IsMonitoring = true;

                    _log.Info("Started connection monitor for node {0}. Parameter=#{1}.{2}", Settings.Address, monitorParameter.Menu, monitorParameter.Parameter);
                }
                else
                {
                    _log.Error("Failed to start connection monitor for node {0}.", Settings.Address);
                }
            }
        }

        public void Stop()
        {
            if (IsMonitoring)
            {
                _monitoringLoop.Stop();
                _monitoringLoop.ParameterUpdated -= OnParameterUpdated;
                _monitoringLoop.Dispose();
                IsMonitoring = false;
                // Stopping reports Stopped, so subscribers see the monitor go down even while the
                // link is up.
                Status = ConnectionStatus.Stopped;

                _log.Info("Stopped connection monitor for node {0}", Settings.Address);
            }
        }

        /// <summary>
        /// Find the parameter that will be used to monitor the connection.
        /// </summary>
        /// <returns></returns>
        private ParameterID GetMonitorParameter()
        {
            // A slot address other than slot 0 points at a non-drive device that may lack the
            // drive monitor parameter, so no monitoring is set up there.
            return
                // If using a slot address with a non-drive device, monitoring is not available.
                (Settings.Address.IsSlotAddress && Settings.Address.Slot != 0)
                ? null
                // For all other cases, use drive monitor.
                : new ParameterID(DefaultDriveMonitorMenu, DefaultDriveMonitorPar);
        }

        /// <summary>
        /// The settings handler is removed here and IsMonitoring is cleared, so a later Stop
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            Settings.ConnectionSettingsChanged -= OnCommsAddressChanged;

            if (_monitoringLoop != null)
            {
                _monitoringLoop.Stop();
                _monitoringLoop.Dispose();
            }

            _monitoringLoop = null;
            IsMonitoring = false;
        }

        /// <summary>
        /// Triggered when communication address has changed. Will restart the connection
        /// monitor if it is active.
        /// </summary>
        private void OnCommsAddressChanged(object sender, EventArgs e)
        {
            if (IsMonitoring)
            {
                _log.Info("Restarting connection monitor to node {0} due to address change", Settings.Address);
                // Stop and Start rebuild the data loop so that it reads from the new address.
                Stop();
                Start();
            }            
        }

        /// <summary>
        /// Called when monitoring data is received from the node.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="ParameterOK"></param>
        /// <param name="Parameter"></param>
        private void OnParameterUpdated(DataLoopUser User, bool ParameterOK, ParameterIDAndValueAndDPs Parameter)
        {
            // Every update sets the status, but ConnectionStatusChanged fires only when the value
            // actually changes.
            Status = ParameterOK ? ConnectionStatus.Online : ConnectionStatus.NoResponse;
        }
    }
}
