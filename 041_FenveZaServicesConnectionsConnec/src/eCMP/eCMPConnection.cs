namespace FenveZa.Services.Connections.ConnectionManager.eCMP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using NLog;
    using FenveZa.CommsServer;
    using FenveZa.Connection;
    using FenveZa.Identification;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using Protocol = FenveZa.CommsServer.Protocol;

    /// <summary>
    /// A class that represents a connection to a physical device using either the eCMP or TFIRT protocol
    /// (both are supported as the target advertises the descriptors that it supports and we locate the
    /// appropriate version of the protocol to use.
    /// </summary>
    internal sealed class ECMPConnection : ConnectionBase, IConnection, ICommsValueProvider, IValueProvider, IConnectionStatusInfo,
        ICommsNodeIdentification, IValueMonitorProvider, ICommsOperationsProvider, ICommsOperations, IDisposable,
        Common.Parameters.Values.IValueProviderRawRead, Services.Devices.Connections.IConnectionAdditionalInfo
    {
        #region Fields
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        private ASynchronousCommsUser _aSyncReadUser;
        private Dictionary<object, IValueMonitor> _monitorCache;
        private Queue<ECMPReadWithTypeRequest> _readRequestQueue = new Queue<ECMPReadWithTypeRequest>();
        private ICommsNodeIdentification _identifier;
        private ConnectionStatus _status;
        private CommsAddress _commsAddress;
        private ECMPFileOperations _fileops;

        // This flag is set to true if the target returns a server error in response to a SetValue/s including doubles.
        // It is assumed that any numeric value can be expressed as an int32. This isn't as extreme an assumption as it
        // sounds because:
        // 1) it's assumed that device parameters are not greater than int32.
        // 2) any float value can be represented as an integer value when accompanied with the correct number of decimal places.
        //
        // Note that this flag is set in the context of a single connection, not globally for any device of the same type.
        // This is because it is not guaranteed that all devices of the same type behave the same way.
        private bool _targetDoesNotSupportDouble;

        // Supports the situation where NFC is actively removed from a drive, during which the device disappears.
        // Communication loss with an NFC card is expected, and the user should not be informed.
        private Timer _commsLossSuppressionTimer;
        private bool _suppressingCommsLossNotification;
        private readonly object _commsLossSuppressionLockObject = new object();
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Hidden constructor prevents default construction.
        /// </summary>
        private ECMPConnection()
        {
            // Installs a dispatcher-backed synchronization context on the constructing thread, so
            // later reads of SynchronizationContext.Current on that thread route status updates
            // and read-response events through the dispatcher.
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext());
        }

        /// <summary>
        /// Initializes a new instance of the ECMPConnection class to represent a connection to a physical device.
        /// </summary>
        /// <param name="cm">The ConnectionManager that owns this connection.</param>
        /// <param name="address">The comms address that requests should be sent to.</param>
        public ECMPConnection(IConnectionManager cm, CommsAddress address)
            : this()
        {
            Log.Info("Connection constructed for address {0}", address);

            this.ConnectionManager = cm;
            // Settings is still null here on a new instance, so this constructor always creates
            // its own ConnectionSettings.
            if (Settings == null)
            {
                Settings = new ConnectionSettings(address);
            }
            else
            {
                // Change the address (if necessary) methods required.
                Settings.Address = address;
            }

            this.InternalConnection();
        }

        /// <summary>
        /// Initializes a new instance of the ECMPConnection class to represent a connection to a physical device.
        /// </summary>
        /// <param name="cm">Connection Manager Instance.</param>
        /// <param name="settings">Connection Settings.</param>
        /// <param name="identifier">Comms Node Identification.</param>
        public ECMPConnection(IConnectionManager cm, ConnectionSettings settings, ICommsNodeIdentification identifier)
            : this()
        {
            Log.Info("Connection constructed for address settings {0}", settings.Address);

            this.ConnectionManager = cm;
            this.Settings = settings;
            this._identifier = identifier;

            this.InternalConnection();
        }

        /// <summary>
        /// Initializes a new instance of the ECMPConnection class to represent a connection to a physical device.
        /// </summary>
        /// <param name="cm">Connection Manager Instance.</param>
        /// <param name="settings">Connection Settings.</param>
        /// <param name="idInfo">Comms Node Identification.</param>
        private ECMPConnection(IConnectionManager cm, ConnectionSettings settings, CommsNodeIdentification idInfo)
            : this()
        {
            Log.Info("Connection constructed for settings {0} and cni", settings.Address);

            this.ConnectionManager = cm;
            this.Settings = settings;
            this.InternalConnection();

            // This setter does nothing. DeviceIdentification always comes from the NodeIdentifier
            // that InternalConnection creates, so idInfo is not kept.
            this.DeviceIdentification = idInfo;
        }
        #endregion Constructors

        public IDictionary<string, string> AdditionalInfo { get; } =
            new Dictionary<string, string>();

        #region Public methods

        /// <summary>
        /// Gets the ConnectionSettings used by this connection
        /// </summary>
        public ConnectionSettings Settings { get; private set; }

        /// <summary>
        /// Gets or sets the parent connection for this connection
        /// </summary>
        public IConnection Parent
        {
            get; set;
        }

        /// <summary>
        /// Activates this connection object. The connection will begin its activities (such as identifying the device).
        /// </summary>
        public ConnectionStatus Go()
        {
            // Only an Inactive connection can be activated. Active, CommsLoss, Terminated and
            // mismatched connections return their current status unchanged.
            if (this.Status != ConnectionStatus.Inactive)
            {
                return this.Status;
            }

            // Timeouts are applied before the protocol starts. They are static on the comms user
            // classes, so they affect every connection that shares them.
            this.ApplyCommunicationsTimeouts();
            Protocol protocol = this.CreateProtocolObject();
            this._aSyncReadUser.Go(protocol);

            foreach (var monitor in _monitorCache.Values)
            {
                monitor.Start();
            }

            // Completed successfully
            this.Status = ConnectionStatus.Active;
            Log.Info("Connection ACTIVATED for node address {0}", Settings.Address);
            return Status;
        }

        /// <summary>
        /// Activates this connection object using the specified settings.
        /// </summary>
        /// <param name="settings"><see cref="ConnectionSettings">Settings</see> to be used for the connection.</param>
        /// <returns>The <see cref="ConnectionStatus">ConnectionStatus of the connection</see>.</returns>
        public ConnectionStatus Go(ConnectionSettings settings)
        {
            this.Settings = settings;
            return this.Go();
        }

        /// <summary>
        /// Stops all activities on this connection
        /// </summary>
        public ConnectionStatus Stop()
        {
            // Setting Inactive before stopping the comms user means any async response still in
            // flight fails the IsOnline check and is thrown away.
            if (this.Status == ConnectionStatus.Inactive || this.Status == ConnectionStatus.Terminated)
            {
                return this.Status;
            }

            this.Status = ConnectionStatus.Inactive;
            this._aSyncReadUser.Stop();

            if (_fileops != null)
            {
                _fileops.Dispose();
                _fileops = null;
            }

            foreach (var monitor in _monitorCache.Values)
            {
                monitor.Stop();
            }

            lock (_readRequestQueue)
            {
                this._readRequestQueue.Clear();
            }
            Log.Info("Connection STOPPED for node address {0}", Settings.Address);
            return this.Status;
        }

        /// <summary>
        /// Fully releases the resources associated with this Connection. The connection is no longer usable after this method returns.
        /// </summary>
        public ConnectionStatus Terminate()
        {
            // A null comms user marks a connection that has already been terminated, so a second
            // Terminate or Dispose does nothing.
            if (_aSyncReadUser == null)
            {
                return ConnectionStatus.Terminated;
            }

            this.Stop();
            this.CleanUpCommsObjects();

            this.Status = ConnectionStatus.Terminated;

            // Clean up monitors
            foreach (var monitor in _monitorCache.ToList())
            {
                monitor.Value.Dispose();
            }

            // Remove delegate on connection settings
            Settings.ConnectionSettingsChanged -= this.OnCommsAddressChanged;

            // Dereference the _identifier to allow garbage collection
            this._identifier = null;

            Log.Info("Connection TERMINATED for node address {0}", Settings.Address);
            return this.Status;
        }

        /// <summary>
        /// Gets an object to be used for performing File Operations on this device/node
        /// </summary>
        public ICommsFileOperations FileOperations
        {
            get
            {
                return _fileops ??
                    (_fileops = new ECMPFileOperations(this.Settings));
            }
        }

        /// <summary>
        /// Gets a set of Operations that can be performed on the target device.
        /// </summary>
        public ICommsOperations Operations => this;

        /// <summary>
        /// A synchronous call to read a single value from the connected device
        /// </summary>
        /// <param name="menuNumber">The menu that defines the value to be read</param>
        /// <param name="parameterNumber">The parameter number of the parameter to be read</param>
        /// <returns>Returns the parameter value, or null if the read failed</returns>
        public PValue GetValue(int menuNumber, int parameterNumber)
        {
            Log.Trace("GetValue (sync) [{2}] Request  #{0}.{1}", menuNumber, parameterNumber, this.Settings.Address);
            ECMPReadWithTypeRequest request = new ECMPReadWithTypeRequest(menuNumber, parameterNumber);

            var reqResult = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
            this.UpdateStatusFromResponse(reqResult.Status);
            if (reqResult.Status == T_RESPONSE_STATUS.STATUS_OK)
            {
                var response = reqResult.Response as ECMPReadWithTypeResponse;
                if (response == null)
                {
                    string logMsg = "Unexpected response type to comms request in GetValue. Expected ECMPReadWithTypeResponse but got " +
                        ((reqResult.Response != null) ? reqResult.Response.GetType().ToString() : "NULL") +
                        " with status OK.";

                    Log.Error(logMsg);
                    if (reqResult.Response is ECMPErrorResponse)
                    {
                        return new PValue(ValueStatus.ConnectionErrorResponseReceived);
                    }

                    return new PValue(ValueStatus.ConnectionErrorComms);
                }

                PValue value = ConnectionHelpers.CreatePValue(
                        response.ParameterValues[0], response.ParameterValues[0].ValueAndStatus.Status);

                Log.Trace("GetValue (sync) [{0}] Response #{1}.{2}={3}. Status={4}", this.Settings.Address, menuNumber, parameterNumber, value, reqResult.Status);
                return value;
            }

            Log.Warn("GetValue (sync) [{0}] failed, status={1}", this.Settings.Address, reqResult.Status);
            if (reqResult.Status != T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
            {
                return new PValue(ValueStatus.ConnectionErrorComms);
            }

            return new PValue(ValueStatus.ConnectionErrorTimeout);
        }

        public ValueList GetValues(IEnumerable<ParameterNumber> parameters)
        {
            if (parameters == null)
            {
                return null;
            }

            T_RESPONSE_STATUS reqOK = T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT;

            int nItems = 0;
            List<ParameterID> parametersList = new List<ParameterID>();
            foreach (var p in parameters)
            {
                parametersList.Add(new ParameterID(p.Menu, p.Parameter));
                nItems += 1;
            }

            if (nItems > 0)
            {
                // Two format slots use index {2}, so the address is never logged and Parameter
                // shows in both places.
                Log.Trace("GetValues (sync) [{2}] for {0} parameters. First parameter = #{1}.{2}", nItems, parametersList[0].Menu, parametersList[0].Parameter);
            }

            var request = new ECMPReadWithTypeRequest(parametersList);
            var reqResult = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
            reqOK = reqResult.Status;
            var response = reqResult.Response as ECMPReadWithTypeResponse;
            ValueList returnValues;
            this.UpdateStatusFromResponse(reqOK);
            if (reqResult.Status == T_RESPONSE_STATUS.STATUS_OK)
            {
                if (response == null)
                {
                    string logMsg = "Unexpected response type to comms request in GetValues. Expected ECMPReadWithTypeResponse but got " +
                        ((reqResult.Response != null) ? reqResult.Response.GetType().ToString() : "NULL") +
                        " with status OK";

                    Log.Error(logMsg);
                    if (reqResult.Response is ECMPErrorResponse)
                    {
                        return new ValueList(ValueStatus.ConnectionErrorResponseReceived);
                    }

                    return new ValueList(ValueStatus.ConnectionErrorComms);
                }

                int responseCount = response.ParameterValues.Count;

                // The count comes from the response, not the request. A short reply gives a
                // shorter list, with no placeholder values.
                returnValues = new ValueList(ValueStatus.OK, responseCount);
                for (int i = 0; i < responseCount; i++)
                {
                    PValue value = ConnectionHelpers.CreatePValue(
                            response.ParameterValues[i],
                            response.ParameterValues[i].ValueAndStatus.Status);
                    returnValues.Add(value);
                }

                return returnValues;
            }
            // ELSE
            Log.Warn("GetValues (sync) [{0}] failed, status={1}", Settings.Address, reqOK);
            if (reqOK != T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
            {
                return new ValueList(ValueStatus.ConnectionErrorComms);
            }

            return new ValueList(ValueStatus.ConnectionErrorTimeout);
        }

        /// <summary>
        /// An asynchronous request for a value on the connected device. The caller must attach to the
        /// ParameterValueReturn event to receive any asynchronous responses.
        /// </summary>
        /// <param name="menuNumber">The menu that defines the value to be read.</param>
        /// <param name="parameterNumber">The parameter number of the parameter to be read.</param>
        /// <returns>True if the request was queued for execution; False if the request failed because of a comms-specific
        /// problem. Other errors can occur after the return from this method in which case the ParameterValueReturn event
        /// will be called with information about the problem.</returns>
        public bool RequestValue(int menuNumber, int parameterNumber)
        {
            Log.Trace("RequestValue (async) [{2}] for #{0}.{1}", menuNumber, parameterNumber, Settings.Address);
            ECMPReadWithTypeRequest request = new ECMPReadWithTypeRequest(menuNumber, parameterNumber);
            return this.EnqueueReadWithTypeRequest(this._commsAddress, request) == T_STATUS.STATUS_OK;
        }

        public bool RequestValues(IEnumerable<ParameterNumber> parameters)
        {
            var parameterList = parameters.Select(p => new ParameterID(p.Menu, p.Parameter)).ToList();

            Log.Trace("RequestValues (async) [{0}] nItems={1}", Settings.Address, parameterList.Count);
            var request = new ECMPReadWithTypeRequest { Parameters = parameterList };
            return EnqueueReadWithTypeRequest(_commsAddress, request) == T_STATUS.STATUS_OK;
        }

        /// <summary>
        /// A synchronous call to write a single value to the connected device
        /// </summary>
        /// <param name="menuNumber">The menu that defines the value to be written</param>
        /// <param name="parameterNumber">The parameter number of the parameter to be written</param>
        /// <param name="value">The new value a PValue type.</param>
        /// <returns>Returns the OverallStatus member of the ECMP response; or a connection-specific status if unable to get a responsefrom the device.</returns>
        public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value)
        {
            Log.Trace("SetValue (sync) [{0}] #{1}.{2}={3}", this.Settings.Address, menuNumber, parameterNumber, value);
            bool retryRequired;
            T_RESPONSE_STATUS commsStatus;
            do
            {
                retryRequired = false;

                var request = new ECMPWriteRequest();
                request.Parameters.Add(
                    new ParameterIDAndValueAndDPs(
                        new ParameterID(menuNumber, parameterNumber),
                        ConnectionHelpers.ConvertToParameterValue(value, this._targetDoesNotSupportDouble),
                        value.Precision));

                Log.Trace("LOCK-WAIT:SetValue(int menuNumber, int parameterNumber, PValue value). Thread name " + Thread.CurrentThread.Name);

                ECMPUserResponse ecmpResponse;
                (commsStatus, ecmpResponse) =
                    SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);

                // Default response: assume the best.
                var writeResponse = ecmpResponse as ECMPWriteResponse;
                Log.Trace("SetValue (sync) Status={0}", commsStatus);
                // Update communication status
                this.UpdateStatusFromResponse(commsStatus);

                if (commsStatus == T_RESPONSE_STATUS.STATUS_OK)
                {
                    // We assume that we get an [ECMPWrite] response, either [WriteResponse] or
                    // [overallStatus] will be BAD for the write to be unsuccessful.
                    if (writeResponse == null || (int)writeResponse.OverallStatus < 0)
                    {
                        if (writeResponse == null)
                        {
                            Log.Warn("SetValue failed - unexpected response type {0}", ecmpResponse == null ? "null" : ecmpResponse.GetType().ToString());
                            return ValueStatus.ConnectionErrorResponseTypeMismatch;
                        }

                        // SetValue with a non-zero SubParameterGroup will bypass write access control, allowing the
                        // user to read the parameter but not modify it.
                        // If a SetValue command fails due to a type mismatch and the PValue is double (PvalueFixedPoint or PValueFloatingPoint),
                        // try again with int.
                        // We need to retry if we get a double, but target doesn't support doubles.
                        if ((int)writeResponse.OverallStatus == (int)ValueStatus.NVMReadOnlyAzDbuBit || (int)writeResponse.OverallStatus == (int)ValueStatus.TypeMismatch)
                        {
                            if (value.DataType == ValueDataType.PValueDouble)
                            {
                                if (!this._targetDoesNotSupportDouble)
                                {
                                    Log.Trace("SetValue failed setting a double value, falling back to int.");
                                    this._targetDoesNotSupportDouble = true;
                                    retryRequired = true;
                                    // continue inside a do/while jumps to the while test, and
                                    // retryRequired is true there, so the write is rebuilt with
                                    // the integer conversion and sent again.
                                    continue;
                                }
                            }
                        }

                        return (ValueStatus)writeResponse.OverallStatus;
                    }

                    if (writeResponse.ParameterAccessStatuses == null)
                    {
                        return (ValueStatus)writeResponse.OverallStatus;
                    }

                    // Only the first access status is used, because this request holds exactly one
                    // parameter.
                    return (ValueStatus)writeResponse.ParameterAccessStatuses[0];
                }
            }
            while (retryRequired);

            // Reached only when the comms status is not OK. Every OK path above returns from
            // inside the loop.
            if (commsStatus != T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
            {
                return ValueStatus.ConnectionErrorComms;
            }

            return ValueStatus.ConnectionErrorTimeout;
        }

        public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues)
        {
            T_RESPONSE_STATUS commsStatus = T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT;
            if (Log.IsTraceEnabled)
            {
                // First() throws on an empty dictionary, and only when trace logging is on.
                var firstParameter = parametersAndValues.First().Key;
                Log.Trace("SetValues Count={1}, First={2} [{0}]", this.Settings.Address, parametersAndValues.Count, firstParameter);
            }

            bool retryRequired;
            do
            {
                retryRequired = false;

                var request = new ECMPWriteRequest();
                foreach (var pv in parametersAndValues)
                {
                    request.Parameters.Add(
                        new ParameterIDAndValueAndDPs(
                            new ParameterID(pv.Key.Menu, pv.Key.Parameter),
                            ConnectionHelpers.ConvertToParameterValue(pv.Value, this._targetDoesNotSupportDouble),
                            pv.Value.Precision));
                }

                var result = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
                commsStatus = result.Status;
                var response = result.Response as ECMPWriteResponse;

                this.UpdateStatusFromResponse(commsStatus);
                if (commsStatus == T_RESPONSE_STATUS.STATUS_OK)
                {
                    // We assume that we get an [ECMPWrite] response, either [WriteResponse] or
                    // [overallStatus] will be BAD for the write to be unsuccessful.
                    if (response == null || (int)response.OverallStatus < 0)
                    {
                        if (response == null)
                        {
                            Log.Warn("SetValues failed - unexpected response type {0}", result.Response == null ? "null" : result.Response.GetType().ToString());
                        }
                        else if ((int)response.OverallStatus == (int)ValueStatus.NVMReadOnlyAzDbuBit || (int)response.OverallStatus == (int)ValueStatus.TypeMismatch)
                        {
                            // The retry runs if any one value is a double. The whole batch is then
                            // resent with every double converted.
                            if (parametersAndValues.Any(p => p.Value.DataType == ValueDataType.PValueDouble))
                            {
                                if (!this._targetDoesNotSupportDouble)
                                {
                                    Log.Trace("SetValues failed setting a double value, falling back to int.");
                                    this._targetDoesNotSupportDouble = true;
                                    retryRequired = true;
                                }
                            }
                        }
                    }

                    // A null response with status OK ends the loop here with
                    // ConnectionErrorResponseTypeMismatch.
                    if (!retryRequired)
                    {
                        if (response != null)
                        {
                            // Check here if we have a read access status
                            // response.Request maybe null when response status is TimeOut
                            var statusResponses = response.ParameterAccessStatuses != null && response.ParameterAccessStatuses.Count > 0
                                ? response.ParameterAccessStatuses.Select(res => (ValueStatus)res).ToList()
                                : response.Request.Parameters.Select(ignore => (ValueStatus)response.OverallStatus).ToList();

                            return new ValueStatusList((ValueStatus)response.OverallStatus, statusResponses);
                        }
                        else
                        {
                            return new ValueStatusList(ValueStatus.ConnectionErrorResponseTypeMismatch, new List<ValueStatus>());
                        }
                    }
                }
            }
            while (retryRequired);

            if (commsStatus != T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
            {
                return new ValueStatusList(ValueStatus.ConnectionErrorComms, new List<ValueStatus>());
            }

            return new ValueStatusList(ValueStatus.ConnectionErrorTimeout, new List<ValueStatus>());
        }

        /// <summary>
        /// Returns an IValueProvider for the specified slot on this connection, or null if not applicable.
        /// </summary>
        /// <param name="slotNumber">The slot number to be targeted.</param>
        /// <returns>An initialized IValueProvider object or null if a slot address could not be constructed.</returns>
        public IValueProvider GetSlotValueProvider(int slotNumber)
        {
            Log.Trace("GetSlotValueProvider({0}) [{1}]", slotNumber, Settings.Address);

            CommsAddress sa = this.Settings.Address;
            // A connection that already targets a slot above zero cannot produce a nested slot
            // provider.
            if (sa.IsSlotAddress && sa.Slot > 0)
            {
                // Existing address is already a slot address constructed with this.Slot > 0
                return null;
            }

            // The slot connection starts Active only when this connection is online, so it never
            // comes up live under an offline parent.
            return this.ConnectionManager?.GetConnection(
                new ConnectionSettings(Settings, new CommsAddress(Settings.Address, slotNumber)),
                this.IsOnline
                    ? InitialConnectionState.Active
                    : InitialConnectionState.Inactive);
        }
        #endregion Public methods

        #region INodeComms methods

        /// <summary>
        /// Gets a value that indicates whether the Connection is active or not
        /// </summary>
        public bool State
        {
            get
            {
                return this.IsOnline;
            }
        }

        /// <summary>
        /// This event is raised when the value for a parameter is arriving from an asynchronous send
        /// </summary>
        public event ParameterValueRequest ParameterValueReturn;

        public event ParameterValuesRequest ParameterValuesReturn;

        #endregion INodeComms methods

        #region Public methods

        /// <summary>
        /// Gets the protocol that this connection uses to communicate to the physical device.
        /// </summary>
        public TargetCommsProtocol TargetCommsProtocol { get; set; }

        /// <summary>
        /// Gets a parameter value monitor suitable for monitoring parameter values from the target device.
        /// </summary>
        /// <param name="caller">The owner of the monitor; the same monitor is returned for the same caller.</param>
        /// <returns>An initialized <see cref="IValueMonitor"/> object for monitoring values from the target device.</returns>
        public IValueMonitor GetMonitor(object caller)
        {
            // One monitor is kept per caller object, keyed by the dictionary's default equality
            // for that object.
            if (_monitorCache.ContainsKey(caller))
            {
                return _monitorCache[caller];
            }

            Log.Trace("GetMonitor for [{0}] - creating new monitor", Settings.Address);
            ECMPValueMonitor monitor = new ECMPValueMonitor(Settings);
            // A monitor made while offline waits for Go to start it.
            if (this.IsOnline)
            {
                monitor.Start();
            }

            monitor.MonitorDisposing += this.OnValueMonitorDisposing;

            _monitorCache.Add(caller, monitor);
            return monitor;
        }
        #endregion Public methods

        #region Private Properties

        /// <summary>
        /// Gets or sets the current connection status.
        /// </summary>
        public ConnectionStatus Status
        {
            get
            {
                return this._status;
            }

            private set
            {
                // The event is raised outside the lock, so a handler that changes the status or
                // calls SuppressCommsLossNotification cannot deadlock on
                // _commsLossSuppressionLockObject.
                if (value != this._status)
                {
                    ConnectionStatus oldStatus = this._status;
                    this._status = value;

                    // Supports the situation where NFC is actively removed from a drive, during which the device disappears.
                    // Communication loss with an NFC card is expected, and the user should not be informed.
                    bool notifyStatusChange = false;
                    Log.Trace("LOCK-WAIT:Status. Thread name " + Thread.CurrentThread.Name);
                    lock (this._commsLossSuppressionLockObject)
                    {
                        Log.Trace("LOCK-BEGIN:Status. Thread name " + Thread.CurrentThread.Name);
                        // Only the CommsLoss notification is held back while suppression is on.
                        // _status itself is still updated, so IsOnline and later reads see
                        // CommsLoss at once.
                        if (value == ConnectionStatus.CommsLoss && this._suppressingCommsLossNotification)
                        {
                            Log.Info("Node {0}: Status=CommsLoss but suppressing notification", this._commsAddress);
                        }
                        else
                        {
                            notifyStatusChange = true;
                        }

                        Log.Trace("LOCK-END:Status. Thread name " + Thread.CurrentThread.Name);
                    }

                    if (notifyStatusChange)
                    {
                        this.StatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(oldStatus, this._status));
                    }
                }
            }
        }
        public event EventHandler<ConnectionStatusChangedEventArgs> StatusChanged;
        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Interrogates this connection and returns the Device Description.
        /// </summary>
        public IdentificationStatus Identify(IConnection connection = null)
        {
            if (_identifier == null)
            {
                return IdentificationStatus.UnidentifiedOffline;
            }

            _identifier.Identify(connection ?? this);
            HandleIdentificationResult();

            PopulateAdditionalInfo(connection ?? this);

            return _identifier.IdentificationStatus;
        }

        /// <summary>
        /// Performs a requery of all identification information, and reports identification results as a CommsNodeIdentification.
        /// </summary>
        /// <returns>An identification status.</returns>
        public IdentificationStatus RequeryIdentity(out CommsNodeIdentification newid, IConnection connection = null)
        {
            if (this._identifier == null)
            {
                newid = default(CommsNodeIdentification);
                return IdentificationStatus.UnidentifiedOffline;
            }

            _identifier.RequeryIdentity(out newid, connection ?? this);
            HandleIdentificationResult();

            PopulateAdditionalInfo(connection ?? this);

            return _identifier.IdentificationStatus;
        }

        private void PopulateAdditionalInfo(IConnection connection)
        {
            if (Status == ConnectionStatus.Active
                && this._commsAddress.IsTwinCATADSAddress
                && this._commsAddress.Slot == 0)
            {
                // Only the base drive (slot 0) on a TwinCAT ADS address has a network node name
                // set, and only while the connection is Active.
                Services.Devices.Connections.
                    AdditionInfoKeys.SetNetworkNodeName(connection,
                    Services.Connections.TwinCATADSSupport.AdsProtocolEngine.
                    GetDriveNameFromTwinCATMaster(this._commsAddress));
            }
        }

        /// <summary>
        /// Gets the devices comms-level identification information
        /// </summary>
        public CommsNodeIdentification DeviceIdentification
        {
            get
            {
                if (_identifier == null)
                {
                    return default(CommsNodeIdentification);
                }

                return _identifier.DeviceIdentification;
            }

            private set
            {
            }
        }

        /// <summary>
        /// Gets the Identification status for the connection
        /// </summary>
        public IdentificationStatus IdentificationStatus
        {
            get
            {
                if (_identifier == null)
                {
                    return IdentificationStatus.UnidentifiedOffline;
                }

                return _identifier.IdentificationStatus;
            }
        }
        #endregion Public Methods

        #region Private methods

        /// <summary>
        /// The work parts of the constructor involving common initialization work to each of the
        /// constructors.
        /// </summary>
        private void InternalConnection()
        {
            this.CreateCommsObjects();
            this._commsAddress = Settings.Address;

            this._monitorCache = new Dictionary<object, IValueMonitor>();

            Settings.ConnectionSettingsChanged += this.OnCommsAddressChanged;

            // The identifier is created here only when no constructor supplied one, so a passed-in
            // identifier is kept.
            if (null == this._identifier)
            {
                this._identifier =
                    new NodeIdentifier(
                    Settings,
                    null);
            }
        }

        /// <summary>
        /// Helper Method to create the comms objects used by this connection
        /// </summary>
        private void CreateCommsObjects()
        {
            // ASynch (non-blocking) reads
            this._aSyncReadUser = new ASynchronousCommsUser();
            this._aSyncReadUser.Response += this.OnASynchronousMessageResponse;
        }

        /// <summary>
        /// Helper Method to clean up the Comms Objects
        /// </summary>
        private void CleanUpCommsObjects()
        {
            this._aSyncReadUser.Response -= this.OnASynchronousMessageResponse;
            this._aSyncReadUser.Dispose();
            this._aSyncReadUser = null;
        }

        /// <summary>
        /// Helper Method to create the Protocol object required by Comms Methods
        /// </summary>
        /// <returns>The Protocol Object to use for sending requests</returns>
        private Protocol CreateProtocolObject()
        {
            return ConnectionHelpers.CreateProtocolObject(this.Settings);
        }

        /// <summary>
        /// Enqueues the read with type request.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="request">The request.</param>
        /// <returns>The status of queuing the request.</returns>
        private T_STATUS EnqueueReadWithTypeRequest(CommsAddress address, ECMPReadWithTypeRequest request)
        {
            // The request is queued only after ReadWithType accepts it. If the queue and the comms
            // layer disagreed on the order of accepted requests, every later async response would
            // be paired with the wrong request.
            T_STATUS qStatus = this._aSyncReadUser.ReadWithType(address, request);
            if (qStatus == T_STATUS.STATUS_OK)
            {
                // The enqueue, the dequeues in OnASynchronousMessageResponse and the Clear in Stop
                // all run under a lock on the queue.
                lock (_readRequestQueue)
                {
                    this._readRequestQueue.Enqueue(request);
                }
            }

            return qStatus;
        }

        /// <summary>
        /// Updates the status from ECMP response.
        /// </summary>
        /// <param name="responseStatus">The response status.</param>
        private void UpdateStatusFromResponse(T_RESPONSE_STATUS responseStatus)
        {
            var syncContext = SynchronizationContext.Current;
            // Runs on the captured context through Send, so the status change and its
            // StatusChanged event happen synchronously before the caller continues.
            void UpdateStatusForCommsLoss(object o)
            {
                // Only a timeout moves the status to CommsLoss. Any other non-OK status counts as
                // proof that the device answered, so it clears CommsLoss back to Active.
                if (responseStatus == T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
                {
                    this.Status = ConnectionStatus.CommsLoss;
                }
                else if (this.Status == ConnectionStatus.CommsLoss)
                {
                    // We're obviously OK (probably!) but be careful that we don't try to clear the connection status if the error was related to an identification problem
                    this.Status = ConnectionStatus.Active;
                }
            }

            if (syncContext != null)
            {
                // Send blocks until the delegate has run. A sync call made from a worker thread
                // that owns a context therefore waits on the context's thread.
                syncContext.Send(UpdateStatusForCommsLoss, null);
            }
            else
            {
                UpdateStatusForCommsLoss(null);
            }
        }
        #endregion Private methods

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this connection is active or not
        /// </summary>
        public bool IsOnline
        {
            get
            {
                // Note that we have assumed that there is only one method to set the status and that ensures the status is OK for an active connection
                return this.Status == ConnectionStatus.Active || this.Status == ConnectionStatus.CommsLoss;
            }
        }

        private IConnectionManager ConnectionManager { get; }
        #endregion Properties

        #region internal overrides

        /// <summary>
        /// Sets the status for this connection to the value of newStatus. This is intended as a method to
        /// allow the ConnectionManager to drive the status of the connection.
        /// </summary>
        /// <param name="newStatus"></param>
        internal override void SetConnectionStatus(ConnectionStatus newStatus)
        {
            Log.Trace("SetConnectionStatus. Current status={0}, Requested new status={1}", this.Status, newStatus);

            // We have a potential problem here. With multiple connections to targets there may be inconsistent
            // connection statuses at any one time (i.e. one stopped, another is already [as it were] independently
            // waiting for comms response.
            // We need to resolve this at the network/comms level by forcing the connection into the CommsLoss state
            // so that all users of the connection can see they are in a problem state.
            if (this.Status == ConnectionStatus.Active && newStatus == ConnectionStatus.CommsLoss)
            {
                this.Status = ConnectionStatus.CommsLoss;
            }
            else if (this.Status == ConnectionStatus.CommsLoss && newStatus == ConnectionStatus.Active)
            {
                this.Status = ConnectionStatus.Active;

                // Force a requery of ID
                if (this.Status == ConnectionStatus.Active)
                {
                    // After comms come back, the identity is read again, because the device may
                    // have been swapped. HandleIdentificationResult can then stop the connection
                    // as MismatchedNode.
                    this._identifier.RequeryIdentity(out var newCnid, null);
                    HandleIdentificationResult();
                }
            }
            else if (newStatus == ConnectionStatus.MismatchedNode)
            {
                this.Status = newStatus;
            }
        }

        /// <summary>
        /// If suppression of comms loss notification is required, this notification is returned immediately
        /// by the comms layer so that communications is not interrupted (e.g. controlled by disappearing NFC
        /// card. If the suppression is just temporary (e.g. a card is removed then quickly reinserted) we may
        /// actually not have missed anything as the DLLs take a short time to detect comms loss. We only need
        /// to request a new ID to assure ourselves that nothing is wrong.
        /// </summary>
        /// <param name="duration">Duration in milliseconds. If zero, report comms loss immediately (or restart previous timer).</param>
        internal override void SuppressCommsLossNotification(int duration)
        {
            Log.Trace("LOCK-WAIT:SuppressCommsLossNotification(int duration). Thread name " + Thread.CurrentThread.Name);
            bool reportCommsLoss = false;
            lock (this._commsLossSuppressionLockObject)
            {
                Log.Trace("LOCK-BEGIN:SuppressCommsLossNotification(int duration). Thread name " + Thread.CurrentThread.Name);
                // A positive duration starts or restarts the window. Any earlier timer is disposed
                // first, so only the latest window can expire.
                if (duration > 0)
                {
                    this._suppressingCommsLossNotification = true;
                    Log.Info("Node {0}: Suppressing any comms loss notification for {1} milliseconds", this._commsAddress, duration);
                    this._commsLossSuppressionTimer?.Dispose();
                    this._commsLossSuppressionTimer = new Timer(this.CommsLossSuppressionTimerExpired, null, duration, Timeout.Infinite);
                }
                else
                {
                    // Zero or a negative duration ends suppression. A CommsLoss that was held back
                    // during the window is reported now, as a change from Active.
                    if (this._suppressingCommsLossNotification && this._status == ConnectionStatus.CommsLoss)
                    {
                        Log.Info("Node {0}: Clearing comms loss suppression, but reporting active comms loss.", this._commsAddress);

                        // We may have lost comms, so KISS and just report comms loss immediately, unless we weren't
                        // in comms loss (e.g. we are still waiting for an response from a device so are still CommsLoss).
                        reportCommsLoss = true;
                    }

                    this._suppressingCommsLossNotification = false;
                    // The timer is disposed but the field keeps its reference. A timer callback
                    // that is already running can still dispose that same timer again.
                    this._commsLossSuppressionTimer?.Dispose();
                }

                Log.Trace("LOCK-END:SuppressCommsLossNotification(int duration). Thread name " + Thread.CurrentThread.Name);
            }

            if (reportCommsLoss)
            {
                Log.Info("Node {0}: Clearing comms loss suppression, but reporting active comms loss.", this._commsAddress);
                this.StatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Active, this._status));
            }
        }

        /// <summary>
        /// Creates a clone of the connection suitable for making a separate access to a physical device.
        /// </summary>
        /// <returns>An initialized IConnection that can reference the same physical device as this connection.</returns>
        internal override IConnection Clone()
        {
            Log.Info("Cloning connection for node {0}", this.Settings.Address);
            // The clone shares this connection's Settings instance, so an address change on one
            // reaches both through ConnectionSettingsChanged.
            return new ECMPConnection(this.ConnectionManager, this.Settings, this.DeviceIdentification);
        }

        /// <summary>
        /// Gets or sets the timeouts to be applied to this connection and IO to its associated driver. Note
        /// that this affects all connections that reference this driver and all drivers that use the same
        /// I/O channel.
        /// </summary>
        /// <remarks>
        /// This was required as an interim measure because the NFC wasn't fast enough to respond. This class does not
        /// contain proper methods to detect and report comms failures and avoid blocking occurring on the UI thread.
        /// </remarks>
        internal void ApplyCommunicationsTimeouts()
        {
            var connectionManager = ConnectionManager;
            if (connectionManager == null)
            {
                return;
            }

            var timeouts = connectionManager.DefaultTimeouts ?? CommunicationsTimeouts.Default;
            // Example: a TimeoutExtension of 500 adds the extension to a copy of the defaults.
            // Without the copy, the shared default instance itself would be changed.
            if (connectionManager.TimeoutExtension > 0)
            {
                timeouts = new CommunicationsTimeouts(timeouts);
                timeouts.ExtendTimeouts(connectionManager.TimeoutExtension);
            }

            Log.Debug("Applying ECMP comms timeouts. DefaultTimeout={0} (with ext={1})", timeouts.DefaultTimeout, connectionManager.TimeoutExtension);
            ASynchronousCommsUser.SetTimeouts(timeouts);
            PollingCommsUser.SetTimeouts(timeouts);
        }

        #endregion internal overrides

        /// <summary>
        /// When a SetAddress is made the existing blocking and non-blocking
        /// comms users must be restarted.
        /// </summary>
        private void OnCommsAddressChanged(object sender, EventArgs e)
        {
            Log.Info("OnCommsAddressChanged: New address={0}", this.Settings.Address);
            this._commsAddress = this.Settings.Address;

            // existing comms objects ignore any changes to the address - so it is necessary to
            // plug in a new comms just to change the address
            if (this.IsOnline)
            {
                Log.Info("OnCommsAddressChanged: Restarting connection and value monitors.");
                this._aSyncReadUser.Stop();
                this._aSyncReadUser.Go(this.CreateProtocolObject());

                foreach (var monitor in _monitorCache.Values)
                {
                    // Only monitors that were running are restarted. Stopped ones stay stopped.
                    if (monitor.IsActive)
                    {
                        monitor.Stop();
                        monitor.Start();
                    }
                }
            }
        }

        private void OnValueMonitorDisposing(object sender, EventArgs e)
        {
            if (sender is ECMPValueMonitor monitor)
            {
                Log.Trace("Disposing of ValueMonitor for node {0}", this.Settings.Address);
                monitor.MonitorDisposing -= OnValueMonitorDisposing;
                var disposedMonitorKey = _monitorCache
                    .Where(valueMonitor => valueMonitor.Value == sender)
                    .Select(valueMonitor => valueMonitor.Key).FirstOrDefault();

                // Relies on keys never being null, which Dictionary enforces.
                if (disposedMonitorKey != null)
                {
                    _monitorCache.Remove(disposedMonitorKey);
                }
            }
        }

        private void HandleIdentificationResult()
        {
            switch (this._identifier.IdentificationStatus)
            {
                case IdentificationStatus.Identified:
                    this.TargetCommsProtocol = this._identifier.DeviceIdentification.CommsProtocol;
                    break;

                case IdentificationStatus.MismatchedNode:
                    Log.Info("Device mismatch.");
                    // Stop sets the status to Inactive first, and then the status moves to
                    // MismatchedNode, so StatusChanged is raised twice.
                    this.Stop();
                    this.Status = ConnectionStatus.MismatchedNode;
                    break;

                case IdentificationStatus.VersionNotSupported:
                    // An unsupported version is reported as CommsLoss, which keeps IsOnline true.
                    this.Status = ConnectionStatus.CommsLoss;
                    break;
            }
        }

        private void OnASynchronousMessageResponse(ASynchronousCommsUser User, object TheResponseData, T_RESPONSE_STATUS responseStatus)
        {
            if (User == this._aSyncReadUser)
            {
                // A response that arrives after Stop is dropped, and its queued request is not
                // dequeued. Stop clears the queue, so nothing stale is left over.
                if (this.IsOnline)
                {
                    ECMPReadWithTypeResponse eCMPReadResponse = TheResponseData as ECMPReadWithTypeResponse;
                    if (eCMPReadResponse == null)
                    {
                        T_PARAMETER_ACCESS_STATUS pStatus;

                        // Assume the worst
                        if (responseStatus == T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
                        {
                            Log.Warn(
                                "Async message response got TIMEOUT. ResponseData: {0}",
                                    TheResponseData == null ? "NULL" : TheResponseData.GetType().ToString());

                            this.Status = ConnectionStatus.CommsLoss;
                            pStatus = T_PARAMETER_ACCESS_STATUS.BAD_TIMEOUT;
                        }
                        else if (TheResponseData is ECMPErrorResponse)
                        {
                            ECMPErrorResponse errResponse = (ECMPErrorResponse)TheResponseData;
                            Log.Error(
                                "Error response in connection async message handler. Expected ECMPReadWithTypeReponse but got ECMPErrorResponse (errorType={0})",
                                errResponse.ErrorType);
                            responseStatus = T_RESPONSE_STATUS.STATUS_ERROR_RESPONSE;
                            pStatus = T_PARAMETER_ACCESS_STATUS.BAD_ERROR_RESPONSE;
                        }
                        else
                        {
                            string logMsg = "Unexpected response type in connection async message handler. Expected ECMPReadWithTypeResponse" + 
                                String.Format(
                                    " but got {0}, Status={1}",
                                    TheResponseData != null ? TheResponseData.GetType().ToString() : "NULL",
                                    responseStatus);

                            Log.Error(logMsg);
                            pStatus = T_PARAMETER_ACCESS_STATUS.BAD_ERROR_RESPONSE;
                        }

                        // Make faked response data and pull out the front request
                        try
                        {
                            // Requests and responses are paired by queue order alone. A failed or
                            // timed-out response still dequeues one request so that later
                            // responses line up with their own requests.
                            ECMPReadWithTypeRequest request;
                            lock (_readRequestQueue)
                            {
                                request = _readRequestQueue.Dequeue();
                            }
                            if (request != null)
                            {
                                // A response that is neither a timeout nor an error response still
                                // uses up its queued request but raises no event.
                                if (responseStatus == T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT ||
                                    responseStatus == T_RESPONSE_STATUS.STATUS_ERROR_RESPONSE)
                                {
                                    Log.Trace("Generating read response data as a result of the timeout/error.");
                                    // Builds a placeholder response with one INT32 zero per
                                    // requested parameter, each carrying pStatus, so that
                                    // subscribers see a failure status for every parameter they
                                    // asked for.
                                    var fakeReadResponse = new ECMPReadWithTypeResponse(request);
                                    foreach (var parameter in request.Parameters)
                                    {
                                        fakeReadResponse.ParameterValues.Add(new ParameterWithType(
                                            new ParameterValueAndStatus(pStatus, ParameterValue.CreateINT32Value(0)), 0, 0, string.Empty));
                                    }

                                    this.ProcessReadResponse(fakeReadResponse, responseStatus);
                                }
                            }
                        }
                        catch (InvalidOperationException ex)
                        {
                            Log.Error(ex, "Exception thrown when dequeuing message (resp=null).");
                        }
                    }
                    else
                    {
                        // The response is as expected
                        if (Status == ConnectionStatus.CommsLoss)
                        {
                            this.Status = ConnectionStatus.Active;
                        }

                        // Pull out your own request so that we can pass it to the device response
                        ECMPReadWithTypeRequest request = null;
                        try
                        {
                            lock (_readRequestQueue)
                            {
                                request = _readRequestQueue.Dequeue();
                            }
                        }
                        catch (InvalidOperationException invalidOp)
                        {
                            Log.Error(invalidOp, "Exception thrown when dequeuing message.");
                        }

                        // A mismatch is only logged. The response is still delivered, with keys
                        // taken from eCMPReadResponse.Request rather than from the dequeued
                        // request.
                        if (!ECMPReadWithTypeRequestEquals(eCMPReadResponse.Request, request))
                        {
                            Log.Warn("Current thread is " + Thread.CurrentThread.Name);
                            Log.Warn("Response received does not tie up with request");
                        }

                        // Now process the response
                        this.ProcessReadResponse(eCMPReadResponse, responseStatus);
                    }
                }

                // ELSE the connection has been stopped before the response returns so throw away this response
            }
            // ELSE not for us
        }

        /// <summary>
        /// Returns true if both requests are equal, false otherwise.
        /// </summary>
        /// <param name="a">Request A.</param>
        /// <param name="b">Request B.</param>
        /// <returns>True if A==B, false otherwise.</returns>
        private static bool ECMPReadWithTypeRequestEquals(ECMPReadWithTypeRequest a, ECMPReadWithTypeRequest b)
        {
            // Equality is positional. The same parameters in a different order count as a
            // mismatch.
            bool isEqual = true;
            if (a == null || b == null)
            {
                isEqual = false;
            }
            else if (a.Parameters.Count != b.Parameters.Count || a.AddressingScheme != b.AddressingScheme)
            {
                isEqual = false;
            }
            else
            {
                for (int i = 0; i < a.Parameters.Count; i++)
                {
                    if (!a.Parameters[i].Equals(b.Parameters[i]))
                    {
                        isEqual = false;
                        break;
                    }
                }
            }

            return isEqual;
        }

        // Supports the situation where an NFC card is removed causing the drive to disappear.
        // Communication loss with an NFC card is expected, and the user should not be informed.
        private void CommsLossSuppressionTimerExpired(object state)
        {
            Log.Trace("LOCK-WAIT:CommsLossSuppressionTimerExpired(object state). Thread name " + Thread.CurrentThread.Name);
            bool reportCommsLoss = false;
            lock (this._commsLossSuppressionLockObject)
            {
                Log.Trace("LOCK-BEGIN:CommsLossSuppressionTimerExpired(object state). Thread name " + Thread.CurrentThread.Name);
                // Reports a loss only if CommsLoss is still the status when the window ends. A
                // drop that recovered inside the window is never shown to the user.
                if (this._suppressingCommsLossNotification && this._status == ConnectionStatus.CommsLoss)
                {
                    reportCommsLoss = true;
                }
                else
                {
                    Log.Debug("Node{0}: Comms loss suppression ends.", this._commsAddress);
                }

                this._suppressingCommsLossNotification = false;
                // The field can be null here if a zero-duration call raced this callback. That
                // call disposes the timer but does not clear the field.
                this._commsLossSuppressionTimer.Dispose();
                this._commsLossSuppressionTimer = null;
                Log.Trace("LOCK-END:CommsLossSuppressionTimerExpired(object state). Thread name " + Thread.CurrentThread.Name);
            }

            if (reportCommsLoss)
            {
                Log.Info("Node {0}: Now going to report comms loss", this._commsAddress);
                void notifyStatusChange()
                {
                    this.StatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Active, this._status));
                }

                // The comms loss suppression has taken too long (e.g. drive has slept or been unplugged without removing NFC
                // card, hence we need to inform the upper layers.
                // We must use the Dispatcher thread to do this, otherwise cross-threaded operation exceptions are thrown.
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(notifyStatusChange);
                }
                else
                {
                    this.StatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Active, this._status));
                }
            }
        }

        private void ProcessReadResponse(ECMPReadWithTypeResponse eCMPReadResponse, T_RESPONSE_STATUS responseStatus)
        {
            void RaiseReadValuesResponses(object s)
            {
                this.InternalProcessReadResponse(eCMPReadResponse, responseStatus);
            }

            // ensure we perform the requests on the UI thread.
            var syncContext = SynchronizationContext.Current;
            if (syncContext != null)
            {
                // Post queues the event rather than raising it inline, so ParameterValueReturn
                // handlers run later on the context's thread, in the order the responses were
                // posted.
                syncContext.Post(RaiseReadValuesResponses, null);
            }
            else
            {
                RaiseReadValuesResponses(null);
            }
        }

        private void InternalProcessReadResponse(ECMPReadWithTypeResponse eCMPReadResponse, T_RESPONSE_STATUS responseStatus)
        {
            // The operators group as OK || (TIMEOUT && response != null), so on OK a null response
            // is not checked before ParameterValues is read.
            if (responseStatus == T_RESPONSE_STATUS.STATUS_OK || responseStatus == T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT && eCMPReadResponse != null)
            {
                int respCount = eCMPReadResponse.ParameterValues.Count;

                // A single-value response goes to ParameterValuesReturn when no
                // ParameterValueReturn handler is attached, so a caller with only the multi-value
                // handler still receives it.
                if (respCount > 1 || ParameterValueReturn == null)
                {
                    // OK response
                    Log.Trace("Async read response: {0} parameters. Status={1}", eCMPReadResponse.ParameterValues.Count, responseStatus);
                    var receiver = ParameterValuesReturn;
                    if (receiver != null)
                    {
                        // Materialize the response data to a dictionary
                        var dict = new Dictionary<ParameterNumber, PValue>(respCount);

                        for (int i = 0; i < respCount; i++)
                        {
                            // Keys come from the request's parameters while values come from the
                            // response, by index, so the response must list values in request
                            // order and hold no more values than the request has parameters.
                            dict.Add(
                                new ParameterNumber(
                                    eCMPReadResponse.Request.Parameters[i].Menu,
                                    eCMPReadResponse.Request.Parameters[i].Parameter),
                                ConnectionHelpers.CreatePValue(
                                        eCMPReadResponse.ParameterValues[i],
                                        eCMPReadResponse.ParameterValues[i].ValueAndStatus.Status));
                        }

                        receiver(dict);
                    }
                }
                else
                {
                    ParameterValueRequest receiver = ParameterValueReturn;
                    if (receiver != null)
                    {
                        var menuNumber = eCMPReadResponse.Request.Parameters[0].Menu;
                        var parameterNumber = eCMPReadResponse.Request.Parameters[0].Parameter;
                        var pValue = ConnectionHelpers.CreatePValue(
                                        eCMPReadResponse.ParameterValues[0],
                                        eCMPReadResponse.ParameterValues[0].ValueAndStatus.Status);

                        Log.Trace("Async read response: #{0}.{1}={2}. Status={3}", menuNumber, parameterNumber, pValue, responseStatus);
                        receiver(menuNumber, parameterNumber, pValue);
                    }
                }
            }
            else
            {
                Log.Warn("Async read response: Bad response status {0}", responseStatus);
                if (eCMPReadResponse != null && eCMPReadResponse.Request != null)
                {
                    // Assumed that if request was found, that it had at least one parameter and hence
                    // we should report status based on a single number of numbers... if the request
                    // had more than one parameter, then actually report an array/map of numbers!
                    int respCount = eCMPReadResponse.Request.Parameters.Count;
                    if (respCount == 1)
                    {
                        ParameterValueRequest receiver = ParameterValueReturn;
                        if (receiver != null)
                        {
                            var menuNumber = eCMPReadResponse.Request.Parameters[0].Menu;
                            var parameterNumber = eCMPReadResponse.Request.Parameters[0].Parameter;
                            var pValue = new PValue(0m, ValueStatus.ConnectionErrorResponseReceived);

                            Log.Debug("Faking async read response: #{0}.{1}={2}. Status={3}", menuNumber, parameterNumber, pValue, responseStatus);
                            receiver(menuNumber, parameterNumber, pValue);
                        }
                    }
                    else if (respCount > 1)
                    {
                        ParameterValuesRequest receiver = ParameterValuesReturn;
                        if (receiver != null)
                        {
                            // Manufacture a response and note it as (timed out, error response) status.
                            var dict = new Dictionary<ParameterNumber, PValue>(respCount);
                            for (int i = 0; i < respCount; i++)
                            {
                                dict.Add(
                                    new ParameterNumber(
                                        eCMPReadResponse.Request.Parameters[i].Menu,
                                        eCMPReadResponse.Request.Parameters[i].Parameter),
                                    new PValue(0m, ValueStatus.ConnectionErrorResponseReceived));
                            }

                            receiver(dict);
                            Log.Debug("Faking async read response: {0} parameters. Status={1}", eCMPReadResponse.ParameterValues.Count, responseStatus);
                        }
                    }
                    else
                    {
                        Log.Warn("Unable to raise ParameterValueReturn event as no parameters in request.");
                    }
                }
                else
                {
                    Log.Warn("Unable to raise ParameterValue(s)Return event as no request to reference.");
                }
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            this.Terminate();
        }
        #endregion

        #region IConnectionAdvanced Members
        /// <summary>
        /// Performs a general reset of a cpu/slot
        /// </summary>
        /// <param name="operation">Type of reset to perform</param>
        public bool Reset(Connection.ResetType operation)
        {
            ECMPResetRequest request = new ECMPResetRequest(operation);

            var reqResult = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
            // Only the comms status is checked. The content of the reply is not looked at.
            return (reqResult.Status == T_RESPONSE_STATUS.STATUS_OK);
        }

        public bool GetMenuCustomisationInfo(int[] menus, out MenuCustomisationData[] customisationData)
        {
            // A null menus array throws here. An empty one returns true with an empty result.
            int mlength = menus.Length;
            customisationData = new MenuCustomisationData[mlength];

            Log.Info("Issuing ObjectInfo to address {0} for menu customisation data.", this._commsAddress);
            for (int i = 0; i < mlength; i++)
            {
                ECMPObjectInfoRequest request = new ECMPObjectInfoRequest(T_INFO_TYPE.MENU_ATTRIBUTE_DATA, menus[i], 0);

                var reqResult = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
                // Any failure returns false at once, and entries from that index on are left at
                // their defaults.
                if (reqResult.Status != T_RESPONSE_STATUS.STATUS_OK)
                {
                    return false;
                }

                var response = reqResult.Response as ECMPObjectInfoResponse;
                if (response == null)
                {
                    return false;
                }

                customisationData[i].IsValid = (response.OverallStatus == T_PARAMETER_ACCESS_STATUS.GOOD);
                customisationData[i].Menu = menus[i];
                customisationData[i].Version = response.MenuVersion;
                customisationData[i].Crc = response.MenuCRC;
            }

            return true;
        }

        public PValue GetValueRaw(int menuNumber, int parameterNumber)
        {
            Log.Trace("GetValueRaw (sync) [{2}] Request  #{0}.{1}", menuNumber, parameterNumber, this.Settings.Address);
            ECMPReadRequest request = new ECMPReadRequest(menuNumber, parameterNumber);

            var reqResult = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
            var reqOK = reqResult.Status;
            var response = reqResult.Response as ECMPReadResponse;
            this.UpdateStatusFromResponse(reqOK);
            if (reqOK == T_RESPONSE_STATUS.STATUS_OK)
            {
                if (response == null)
                {
                    string logMsg = string.Format(
                        "Unexpected response type to comms request in GetValueRaw. Expected ECMPReadResponse but got {0} with status OK.",
                        (reqResult.Response != null) ? reqResult.Response.GetType().ToString() : "NULL");

                    Log.Error(logMsg);
                    if (reqResult.Response is ECMPErrorResponse)
                    {
                        return new PValue(ValueStatus.ConnectionErrorResponseReceived);
                    }

                    return new PValue(ValueStatus.ConnectionErrorComms);
                }

                // Raw reads pass zero decimal places, so the value arrives unscaled.
                PValue value = ConnectionHelpers.CreatePValue(response.ParameterValues[0].Value, 0, response.ParameterValues[0].Status);
                Log.Trace("GetValueRaw (sync) [{0}] Response #{1}.{2}={3}. Status={4}", this.Settings.Address, menuNumber, parameterNumber, value, reqOK);

                return value;
            }

            Log.Warn("GetValueRaw (sync) [{0}] failed, status={1}", this.Settings.Address, reqOK);
            if (reqOK != T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
            {
                return new PValue(ValueStatus.ConnectionErrorComms);
            }
            else
            {
                return new PValue(ValueStatus.ConnectionErrorTimeout);
            }
        }

        public PValue GetValueRaw(IParameter parameter)
        {
            var value = this.GetValueRaw(parameter.MenuNumber, parameter.Number);

            if (!value.StatusOk)
            {
                return value;
            }

            // The parameter's precision is applied only after a successful raw read. Failure
            // statuses are returned as they are.
            return new PValue(value, parameter.Precision);
        }

        public ValueList GetValuesRaw(IEnumerable<ParameterNumber> parameters)
        {
            if (parameters == null)
            {
                return null;
            }

            T_RESPONSE_STATUS reqOK;

            int nItems = 0;
            List<ParameterID> parametersList = new List<ParameterID>();
            foreach (var p in parameters)
            {
                parametersList.Add(new ParameterID(p.Menu, p.Parameter));
                nItems += 1;
            }

            if (nItems > 0)
            {
                Log.Trace("GetValuesRaw (sync) [{2}] for {0} parameters. First parameter = #{1}.{2}", nItems, parametersList[0].Menu, parametersList[0].Parameter);
            }

            var request = new ECMPReadRequest(parametersList);
            var reqResult = SyncCommsTasks.Instance.GetRequestResponse(this.CreateProtocolObject(), Settings.Address, request);
            reqOK = reqResult.Status;
            var response = reqResult.Response as ECMPReadResponse;
            ValueList returnValues;
            this.UpdateStatusFromResponse(reqOK);
            if (reqOK == T_RESPONSE_STATUS.STATUS_OK)
            {
                if (response == null)
                {
                    string logMsg = "Unexpected response type to comms request in GetValues. Expected ECMPReadWithTypeResponse but got " +
                        ((reqResult.Response != null) ? reqResult.Response.GetType().ToString() : "NULL") +
                        " with status OK";

                    Log.Error(logMsg);
                    if (reqResult.Response is ECMPErrorResponse)
                    {
                        return new ValueList(ValueStatus.ConnectionErrorResponseReceived);
                    }

                    return new ValueList(ValueStatus.ConnectionErrorComms);
                }

                int responseCount = response.ParameterValues.Count;

                returnValues = new ValueList(ValueStatus.OK, responseCount);
                for (int i = 0; i < responseCount; i++)
                {
                    PValue value = ConnectionHelpers.CreatePValue(response.ParameterValues[i].Value, 0, response.ParameterValues[i].Status);
                    returnValues.Add(value);
                }

                return returnValues;
            }
            // ELSE
            Log.Warn("GetValuesRaw (sync) [{0}] failed, status={1}", Settings.Address, reqOK);
            if (reqOK != T_RESPONSE_STATUS.STATUS_ERROR_TIMEOUT)
            {
                return new ValueList(ValueStatus.ConnectionErrorComms);
            }
            else
            {
                return new ValueList(ValueStatus.ConnectionErrorTimeout);
            }
        }

        public bool RequestValueRaw(int menuNumber, int parameterNumber)
        {
            // Async raw reads are not supported on this connection.
            throw new NotSupportedException();
        }

        public bool RequestValuesRaw(IEnumerable<ParameterNumber> parameters)
        {
            throw new NotSupportedException();
        }

        public Common.Parameters.Values.IValueProviderRawRead RawReadValueProvider => this;
        #endregion
    }
}
