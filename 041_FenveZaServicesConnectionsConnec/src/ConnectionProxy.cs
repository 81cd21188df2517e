/*
 * Wraps a comms driver that is created lazily and forwards the connection, value, identification
 * and operations calls to it. Construction only stores the settings, the connection manager and an
 * optional identifier. Go builds the driver, first running protocol detection when the protocol is
 * Unknown and no identifier was given, then choosing the CMP or eCMP driver. Until a driver
 * exists, the value and identification members throw InvalidOperationException. The status,
 * monitor and operations members instead return Offline, Ended, false or null. The driver's value
 * and status events are re-raised from the proxy's own events.
 */
using System;
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Connections.ConnectionManager.CMP;
using FenveZa.Services.Connections.ConnectionManager.eCMP;
using FenveZa.Services.Devices.Connections;
using FenveZa.Common.Parameters.Values;
using NLog;

namespace FenveZa.Services.Connections.ConnectionManager
{
    /// <summary>
    /// This is a proxy for some sort of connection. The underlying comms driver is created
    /// when the connection is started.
    /// </summary>
    class ConnectionProxy : ConnectionBase, 
                            IConnection, 
                            ICommsValueProvider, 
                            IValueMonitorProvider, 
                            IDisposable, 
                            ICommsOperationsProvider,
                            ICommsNodeIdentification,
                            IConnectionAdditionalInfo
    {
        /// <summary>
        /// The driver. It is null from construction until CreateConnection runs, and null again
        /// after Dispose, which is why every forwarding member tests it first.
        /// </summary>
        IConnection _connection;
        static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Passed on to NodeIdentifier, to the driver constructors and to clones made before a
        /// driver exists.
        /// </summary>
        readonly IConnectionManager _connectionManager;

        /// <summary>
        /// Identifier from the constructor, or the NodeIdentifier built by CreateConnection. It is
        /// handed to whichever driver is created, so it may still be null when the settings already
        /// name a protocol.
        /// </summary>
        ICommsNodeIdentification _identifier;

        /// <summary>
        /// Create a new connection proxy.
        /// </summary>
        /// <param name="cm">The connection manager</param>
        /// <param name="address">The TCP/IP or serial or other address of the device.</param>
        /// <param name="identifier">Whether we know the target comms protocol, and hence the underlying comms driver class can be instantiated.</param>
        public ConnectionProxy(IConnectionManager cm, CommsAddress address, ICommsNodeIdentification identifier = null)
        {
            Log.Info("Connection proxy constructed for address {0}", address);
            // Only the address is set here. The TargetCommsProtocol of these settings is what
            // CreateConnection later reads to decide whether detection runs.
            Settings = new ConnectionSettings(address);
            _identifier = identifier;
            _connectionManager = cm;
        }

        /// <summary>
        /// Constructor when we have someone who gives us up some pre-established connection information
        /// </summary>
        /// <param name="cm">the connection manager</param>
        /// <param name="settings">the connection settings</param>
        /// <param name="identifier">Whether we know the target comms protocol, and hence the underlying comms driver class can be instantiated.</param>
        public ConnectionProxy(IConnectionManager cm, ConnectionSettings settings, ICommsNodeIdentification identifier = null)
        {
            // The settings are used as given. A protocol other than Unknown in them skips
            // detection when Go runs.
            Settings = settings;
            _identifier = identifier;
            _connectionManager = cm;
        }

      

        #region ICommsValueProvider Members

        public PValue GetValue(int menuNumber, int parameterNumber)
        {
            // This guard is repeated in each value and identification member, so calling any of
            // them before Go is an error rather than a silent default.
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.GetValue(menuNumber, parameterNumber);
        }

        public bool RequestValue(int menuNumber, int parameterNumber)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.RequestValue(menuNumber, parameterNumber);
        }

        public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.SetValue(menuNumber, parameterNumber, value);
        }

        public IValueProvider GetSlotValueProvider(int slotNumber)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");

            return _connection.GetSlotValueProvider(slotNumber);
        }

        public bool State
        {
            // Unlike the value getters, this reports false instead of throwing when there is no
            // driver.
            get { return _connection != null && _connection.State; }
        }

        /// <summary>
        /// These are the proxy's own events, separate from the driver's. Handlers can subscribe
        /// before Go, and they start receiving values once CreateConnection wires up the forwarding
        /// handlers.
        /// </summary>
        public event ParameterValueRequest ParameterValueReturn;
        public event ParameterValuesRequest ParameterValuesReturn;

        public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.SetValues(parametersAndValues);
        }

        public bool RequestValues(IEnumerable<ParameterNumber> parameters)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.RequestValues(parameters);
        }

        public ValueList GetValues(IEnumerable<ParameterNumber> parameters)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.GetValues(parameters);
        }

        #endregion

        #region IConnectionStatusProvider Members

        public ConnectionStatus Status
        {
            // With no driver yet the proxy reports Offline instead of throwing, so status can be
            // polled at any time.
            get { return _connection == null ? ConnectionStatus.Offline : _connection.Status; }
        }

        public event EventHandler<ConnectionStatusChangedEventArgs> StatusChanged;

        #endregion

        #region INodeIdentification Members


        /// <summary>
        /// The optional connection argument is passed through unchanged, null included.
        /// </summary>
        public IdentificationStatus Identify(IConnection connection = null)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.Identify(connection);
        }

        public IdentificationStatus RequeryIdentity(out CommsNodeIdentification newid, IConnection connection = null)
        {
            if (_connection == null)
                throw new InvalidOperationException("Comms driver has not been established.");
            return _connection.RequeryIdentity(out newid, connection);
        }

        public CommsNodeIdentification DeviceIdentification
        {
            get
            {
                if (_connection == null)
                    throw new InvalidOperationException("Comms driver has not been established.");
                return _connection.DeviceIdentification;
            }
        }

        public IdentificationStatus IdentificationStatus
        {
            get
            {
                if (_connection == null)
                    throw new InvalidOperationException("Comms driver has not been established.");
                return _connection.IdentificationStatus;
            }
        }

        #endregion

        public IDictionary<string, string> AdditionalInfo
        {
            // Null both when no driver exists and when the driver does not implement
            // IConnectionAdditionalInfo.
            get { return (_connection as IConnectionAdditionalInfo)?.AdditionalInfo; }
        }

        #region IValueMonitorProvider Members

        /// <summary>
        /// Fetch the value monitor for the connection.
        /// </summary>
        public IValueMonitor GetMonitor(object caller)
        {
            // Returns null before Go rather than throwing, so callers must check the result.
            return _connection == null ? null : _connection.GetMonitor(caller);
        }

        #endregion

        #region IConnection Members


        /// <summary>
        /// CreateConnection reads this only when it builds the driver, so a new Settings value
        /// assigned later does not change the driver type already chosen.
        /// </summary>
        public ConnectionSettings Settings { get; set; }

        public IConnection Parent { get; set; }

        public bool IsOnline
        {
            get { return _connection != null && _connection.IsOnline; }
        }

        public ConnectionStatus Go()
        {
            // CreateConnection does nothing once a driver exists, so calling Go again restarts the
            // same driver instead of building a new one.
            CreateConnection();
            if (_connection == null)
                return ConnectionStatus.Offline;
            return _connection.Go();
        }


        public ConnectionStatus Go(ConnectionSettings settings)
        {
            CreateConnection();
            if (_connection == null)
                return ConnectionStatus.Offline;
            return _connection.Go();
        }

        public ConnectionStatus Stop()
        {
            // Stopping before a driver exists just reports Offline.
            return _connection == null ? ConnectionStatus.Offline : _connection.Stop();
        }

        public ConnectionStatus Terminate()
        {
            // Without a driver there is nothing to end, so Ended is reported directly.
            return _connection == null ? ConnectionStatus.Ended : _connection.Terminate();
        }

        #endregion

        #region ICommsOperations Members

        public ICommsFileOperations FileOperations
        {
            get
            {
                // Null until Go has created the driver.
                return _connection == null ? null : _connection.FileOperations;
            }
        }

        public ICommsOperations Operations
        {
            get
            {
                return _connection == null ? null : _connection.Operations;
            }
        }

        #endregion


        public IValueProviderRawRead RawReadValueProvider
        {
            get { return _connection == null ? null : _connection.RawReadValueProvider; }
        }

        /// <summary>
        /// Detection has to run before the protocol test below, because the driver type is chosen
        /// from Settings.TargetCommsProtocol as it stands after detection. The event subscriptions
        /// at the end are attached before Go starts the new driver.
        /// </summary>
        void CreateConnection()
        {
            if (_connection == null)
            {
                // Protocol detection runs only when the settings leave the protocol Unknown and
                // no identifier was supplied. The NodeIdentifier it creates is kept as
                // _identifier, so a later call does not repeat detection and the same identifier
                // is handed to the driver.
                if (Settings.TargetCommsProtocol == TargetCommsProtocol.Unknown && _identifier == null)
                {
                    var ni = new NodeIdentifier(Settings, _connectionManager);
                    _identifier = ni;
                    ni.DetermineTargetCommsProtocol(Settings);
                }


                // Only an explicit CMP result selects the CMP driver. Every other value, including
                // Unknown when detection gave no answer, falls through to the eCMP driver.
                if (Settings.TargetCommsProtocol == TargetCommsProtocol.CMP)
                {
                    Log.Info("Connection proxy creating CMP connection driver.");
                    _connection = new CMPConnection(_connectionManager, Settings, _identifier);
                }
                else
                {
                    // Only an explicit eCMP result is logged. The fallback for Unknown or any
                    // other value creates the eCMP driver without a log line.
                    if (Settings.TargetCommsProtocol == TargetCommsProtocol.eCMP)
                    {
                        Log.Info("Connection proxy creating eCMP connection driver ({0}). ",
                            Settings.TargetCommsProtocol == TargetCommsProtocol.eCMP ? "device responded on eCMP" : "no response so assuming eCMP");
                    }

                    _connection = new ECMPConnection(_connectionManager, Settings, _identifier);
                }
                // The proxy subscribes to all three driver events so that its own events fire no
                // matter which driver type was created.
                _connection.ParameterValueReturn += ParameterValueReturnHandler;
                _connection.ParameterValuesReturn += ParameterValuesReturnHandler;
                _connection.StatusChanged += StatusChangedHandler;
            }
        }

        /// <summary>
        /// Unsubscribes before dropping the reference, so a discarded driver can no longer raise
        /// the proxy's events.
        /// </summary>
        void DeleteConnection()
        {
            if (_connection != null)
            {
                _connection.ParameterValuesReturn -= ParameterValuesReturnHandler;
                _connection.ParameterValueReturn -= ParameterValueReturnHandler;
                _connection.StatusChanged -= StatusChangedHandler;
                _connection = null;
            }
        }

        void StatusChangedHandler(object sender, ConnectionStatusChangedEventArgs args)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot cause a NullReferenceException. The proxy, not the driver, is
            // passed as the sender.
            var sc = StatusChanged;
            if (sc != null)
                sc(this, args);
        }

        void ParameterValuesReturnHandler(IDictionary<ParameterNumber, PValue> results)
        {
            // Same copy-then-invoke pattern, passing the driver's result dictionary on unchanged.
            var pvr = ParameterValuesReturn;
            if (pvr != null)
                pvr(results);
        }
        void ParameterValueReturnHandler(int menuNumber, int parameterNumber, PValue value)
        {
            // Single-value results are forwarded with their menu and parameter numbers as
            // received.
            var pvr = ParameterValueReturn;
            if (pvr != null)
                pvr(menuNumber, parameterNumber, value);
        }

        #region ConnectionBase functions
        internal override void SetConnectionStatus(ConnectionStatus newStatus)
        {
            // With no driver the call is ignored. Otherwise the cast throws InvalidCastException
            // if the driver does not derive from ConnectionBase.
            if (_connection != null)
                ((ConnectionBase)_connection).SetConnectionStatus(newStatus);
        }

        internal override IConnection Clone()
        {
            // Before Go the clone is a fresh proxy that shares this Settings object but carries no
            // identifier, so it may run detection again. After Go the driver's own clone is
            // returned, not a proxy.
            return _connection == null ? new ConnectionProxy(_connectionManager, Settings) :
                                        ((ConnectionBase)_connection).Clone();
        }

        internal override void SuppressCommsLossNotification(int duration)
        {
            // Suppression requested before a driver exists is not remembered for a driver created
            // later.
            if (_connection != null)
                ((ConnectionBase)_connection).SuppressCommsLossNotification(duration);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only an IDisposable driver is disposed and cleared. Handlers are not unsubscribed
            // here, and a later Go builds a new driver because _connection is null again.
            var disposable = _connection as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                _connection = null;
            }
        }

        #endregion
    }
}
