using FenveZa.Comms.CMPInterop;
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Connections.ConnectionManager.eCMP;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NLog;
using FenveZa.Common.Parameters.Values;
using ParameterNumber = FenveZa.Parameters.ParameterNumber;

namespace FenveZa.Services.Connections.ConnectionManager.CMP
{
    /// <summary>
    /// Connection to one drive over the CMP comms layer. IsOnline is true in both the Online and
    /// NoResponse states, so reads and writes are still attempted while the device is not
    /// answering. Monitors handed out are kept per caller and follow the Go and Stop cycle of the
    /// connection.
    /// </summary>
    internal sealed class CMPConnection : ConnectionBase, IConnection
    {
        #region Private Fields
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Keyed by the caller object, so repeated GetMonitor calls from the same caller return the
        /// same monitor instead of a new one.
        /// </summary>
        private readonly Dictionary<object, IValueMonitor> _monitorCache = new Dictionary<object, IValueMonitor>();

        private ConnectionStatus _status;

        private readonly ICommsNodeIdentification _identifier;

        private CMPComms _cmpComms;

        private IConnectionManager _connectionManager;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Constructor. Used by CM when creating a connection.
        /// </summary>
        /// <param name="cm"></param>
        private CMPConnection(IConnectionManager cm)
        {
            _connectionManager = cm;
        }

        /// <summary>
        /// Constructor. Used by CM when creating a connection.
        /// </summary>
        /// <param name="cm"></param>
        /// <param name="settings"></param>
        /// <param name="identifier"></param>
        public CMPConnection(IConnectionManager cm, ConnectionSettings settings, ICommsNodeIdentification identifier)
            : this (cm)
        {
            Settings = settings;
            Settings.ConnectionSettingsChanged += OnCommsAddressChanged;
            // With no identifier given, one is built from these settings, so Identify always has
            // an identifier to delegate to.
            _identifier = identifier ?? new NodeIdentifier(settings, null);
        }

        /// <summary>
        /// Constructor. Used by CM when creating a connection.
        /// </summary>
        /// <param name="cm"></param>
        /// <param name="settings"></param>
        /// <param name="identification"></param>
        public CMPConnection(IConnectionManager cm, ConnectionSettings settings, CommsNodeIdentification identification)
            : this (cm)
        {
            Settings = settings;
            Settings.ConnectionSettingsChanged += OnCommsAddressChanged;
            _identifier = new NodeIdentifier(settings, null);
            // The setter of DeviceIdentification has an empty body, so this assignment leaves the
            // identification held by the new identifier unchanged.
            DeviceIdentification = identification;
        }
        #endregion

        #region IValueProvider Methods

        /// <summary>
        /// Get the value of a parameter, given its menu and index.
        /// </summary>
        /// <param name="menuNumber">Menu</param>
        /// <param name="parameterNumber">Parameter</param>
        /// <returns></returns>
        public PValue GetValue(int menuNumber, int parameterNumber)
        {
            // Before Go succeeds _cmpComms is null, so this check also keeps the read below from
            // touching a missing comms object.
            if (!IsOnline)
            {
                return PValue.CreateUnknownPValue();
            }

            CommsResponse response = _cmpComms.ReadParameterSync(Settings.Address.ToString(), menuNumber, parameterNumber);

            if (response is ReadResponse)
            {
                ReadResponse rResp = (ReadResponse)response;
                // The status of the read response is mapped onto the value, so a reply the device
                // rejected still returns a PValue and not the unknown value.
                return new PValue(rResp.Value, rResp.Exponent, CMPHelpers.ConvertValueStatus(rResp.Status));
            }

            // Any other response type, including a timeout, gives the unknown value rather than an
            // error.
            return PValue.CreateUnknownPValue();
        }

        /// <summary>
        /// Request the value of a parameter, given its menu and index.
        /// </summary>
        /// <param name="menuNumber">Menu</param>
        /// <param name="parameterNumber">Parameter</param>
        /// <returns></returns>
        public bool RequestValue(int menuNumber, int parameterNumber)
        {
            if (!IsOnline)
            {
                return false;
            }

            // Asynchronous: the value arrives later through ParameterValueReturn, and true only
            // means the request was queued.
            bool status = _cmpComms.ReadParameter(Settings.Address.ToString(), menuNumber, parameterNumber);
            
            return status;
        }

        /// <summary>
        /// comms value provider not available for a CMP.
        /// </summary>
        /// <param name="slotNumber"></param>
        /// <returns></returns>
        public IValueProvider GetSlotValueProvider(int slotNumber)
        {
            return null;
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool State
        {
            get { return true; }
        }

        /// <summary>
        /// Parameter value retrieved from the drive
        /// </summary>
        public event ParameterValueRequest ParameterValueReturn;

        /// <summary>
        /// Multiple parameter values retrieved from the drive
        /// </summary>
        public event ParameterValuesRequest ParameterValuesReturn;

        /// <summary>
        /// Sets the value of a parameter, given its menu and index, and blocks until the write is
        /// answered or times out (5 seconds).
        /// </summary>
        /// <param name="menuNumber">Menu</param>
        /// <param name="parameterNumber">Parameter</param>
        /// <param name="value">Value, sent as a fixed-point mantissa and decimal position</param>
        /// <returns></returns>
        public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value)
        {
            if (!IsOnline)
            {
                return ValueStatus.DeviceNotPresent;
            }

            FixedPointValue pValue = value.AsFixedPoint;
            CommsResponse response = _cmpComms.WriteParameterSync(Settings.Address.ToString(), menuNumber, parameterNumber, pValue.Value, pValue.Dpos);

            // No answer within the wait (a null response) is reported as a timeout, as SetValues does.
            return response == null ? ValueStatus.ResponseTimeout : CMPHelpers.ConvertValueStatus(response.Status);
        }

        /// <summary>
        /// Sets the parameter value a given drive.
        /// </summary>
        /// <param name="parametersAndValues"></param>
        /// <returns></returns>
        public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues)
        {

            if (!IsOnline)
            {
                // An empty per-parameter list goes with DeviceNotPresent, so callers must not
                // index it by the input order.
                return new ValueStatusList(ValueStatus.DeviceNotPresent, new List<ValueStatus>());
            }

            List<ParameterNumberAndValue> pairs = new List<ParameterNumberAndValue>(parametersAndValues.Count);

            foreach (KeyValuePair<ParameterNumber, PValue> cpv in parametersAndValues)
            {
                // Each value is sent as a fixed-point mantissa and decimal position, for example
                // 12.34 as value 1234 with Dpos 2.
                FixedPointValue pValue = cpv.Value.AsFixedPoint;
                pairs.Add(new ParameterNumberAndValue { Menu = cpv.Key.Menu, 
                                                        Parameter = cpv.Key.Parameter, 
                                                        Value = pValue.Value, 
                                                        Exponent = pValue.Dpos });
            }

            // Blocks for up to 5000 ms. Settings.Address is cast to string here but converted with
            // ToString in the read methods.
            CommsResponse olResp = _cmpComms.RequestSync(
                new WriteListRequest((string)Settings.Address, pairs.ToArray()),
                5000);

            if (olResp is WriteListResponse)
            {
                WriteListResponse response = (WriteListResponse)olResp;
                // Per-parameter results keep the order of the response, and any entry that failed
                // is reported as DeviceNotPresent.
                List<ValueStatus> list = (from o in response.Values select o.Ok ? ValueStatus.Ok : ValueStatus.DeviceNotPresent).ToList();
                return new ValueStatusList(CMPHelpers.ConvertValueStatus(response.Status), list);
            }

            // Any response other than WriteListResponse, including a timeout reply, is reported as
            // ResponseTimeout with no per-parameter entries.
            return new ValueStatusList(ValueStatus.ResponseTimeout, new List<ValueStatus>());
        }

        /// <summary>
        /// Make a CMP request to read the parameterNumbers passed. The response will arrive in an event 
        /// (i.e. this is asynchronous).
        /// </summary>
        /// <param name="parameters">List of parameter numbers.</param>
        /// <returns>false if the connection is not online</returns>
        public bool RequestValues(IEnumerable<ParameterNumber> parameters)
        {
            if (!IsOnline)
            {
                return false;
            }

            List<FenveZa.Comms.CMPInterop.ParameterNumber> parNums = new List<FenveZa.Comms.CMPInterop.ParameterNumber>();
            foreach (ParameterNumber pn in parameters)
            {
                parNums.Add(new FenveZa.Comms.CMPInterop.ParameterNumber(pn.Menu, pn.Parameter));
            }
            
            bool status = _cmpComms.Request(new ReadListRequest(Settings.Address.ToString(), parNums.ToArray()));

            return status;
        }

        /// <summary>
        /// Makes a CMP request to read the parameters passed in parameterNumbers, and blocks
        /// until the response arrives or a timeout occurs (5 seconds).
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public ValueList GetValues(IEnumerable<ParameterNumber> parameters)
        {
            if (!IsOnline)
            {
                // Null both when offline and when no ReadListResponse arrives, so callers must
                // check for null.
                return null;
            }

            List<FenveZa.Comms.CMPInterop.ParameterNumber> parNums = new List<FenveZa.Comms.CMPInterop.ParameterNumber>();
            foreach (ParameterNumber pn in parameters)
            {
                parNums.Add(new FenveZa.Comms.CMPInterop.ParameterNumber(pn.Menu, pn.Parameter));
            }

            CommsResponse response = _cmpComms.RequestSync(
                new ReadListRequest(Settings.Address.ToString(), parNums.ToArray()), 5000);

            if (response is ReadListResponse)
            {
                ReadListResponse rlResp = (ReadListResponse)response;
                ValueList values = new ValueList(rlResp.Values.Length);
                for (int i = 0; i < rlResp.Values.Length; ++i)
                {
                    // These values carry no status, so an entry the device flagged as not Ok is
                    // not told apart here.
                    values.Add(new PValue(rlResp.Values[i].Value, rlResp.Values[i].Exponent));
                }
                return values;
            }

            return null;
        }

        #endregion IValueProvider Methods

        #region IConnection Methods

        /// <summary>
        /// Connection status
        /// </summary>
        public ConnectionStatus Status
        {
            get { return _status; }
            set
            {
                // StatusChanged fires only on a real change, so setting the same status again
                // stays silent.
                if(_status != value)
                {
                    var old = _status;
                    _status = value;
                    // Copying the delegate first keeps an unsubscribe on another thread from
                    // leaving it null between the check and the call.
                    var handler = StatusChanged;
                    if (handler != null)
                    {
                        handler(this, new ConnectionStatusChangedEventArgs(old, _status));
                    }
                }
            }
        }

        /// <summary>
        /// Connection status changed event
        /// </summary>
        public event EventHandler<ConnectionStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Gets the identification of this connection.
        /// </summary>
        /// <param name="connection">Connection used for identification; this connection when null.</param>
        /// <returns>An identification result object.</returns>
        public IdentificationStatus Identify(IConnection connection = null)
        {
            // Identification runs over the given connection if one is passed, otherwise over this
            // one. The result can stop the connection through HandleIdentificationResult.
            _identifier.Identify(connection ?? this);

            HandleIdentificationResult();

            return _identifier.IdentificationStatus;
        }

        /// <summary>
        /// Updates the identification of this connection.
        /// </summary>
        /// <param name="newid">Identification object that will be update with connection results.</param>
        /// <param name="connection">Connection used for identification; this connection when null.</param>
        /// <returns></returns>
        public IdentificationStatus RequeryIdentity(out CommsNodeIdentification newid, IConnection connection = null)
        {
            _identifier.RequeryIdentity(out newid, connection ?? this );

            HandleIdentificationResult();

            return _identifier.IdentificationStatus;
        }

        /// <summary>
        /// Identification
        /// </summary>
        public CommsNodeIdentification DeviceIdentification
        {
            get { return _identifier.DeviceIdentification; }
            set
            {
            }
        }

        /// <summary>
        /// Identification status
        /// </summary>
        public IdentificationStatus IdentificationStatus
        {
            get
            {
                return _identifier.IdentificationStatus;
            }
        }

        /// <summary>
        /// Get a ValueMonitor object.  The caller is responsible for calling Dispose when the monitor
        /// object is no longer required.
        /// </summary>
        /// <returns></returns>
        public IValueMonitor GetMonitor(object caller)         
        {
            // A monitor from an earlier call is returned even if it has since been disposed from
            // outside, unless its disposing handler removed it from the cache.
            if (_monitorCache.ContainsKey(caller))
            {
                return _monitorCache[caller];
            }

            Log.Trace("GetMonitor for [{0}] - creating new monitor", Settings.Address);

            CMPValueMonitor monitor = new CMPValueMonitor(Settings);
            monitor.MonitorDisposing += OnValueMonitorDisposing;

            // If offline, the monitor is only cached here and is started later by Go.
            if (IsOnline)
            {
                monitor.Start();
            }
            
            _monitorCache.Add(caller, monitor);

            return monitor;
        }

        public ConnectionSettings Settings { get; set; }

        /// <summary>
        /// No parent
        /// </summary>
        public IConnection Parent { get; set; }

        /// <summary>
        /// Starts the connection to CMP devices.
        /// </summary>
        /// <returns></returns>
        public ConnectionStatus Go()
        {
            /* don't attempt to start if called repeatedly */
            if (Status != ConnectionStatus.Stopped)
            {
                return Status;
            }

            bool success = false;

            FenveZa.Comms.CMPInterop.CommsSettings settings = CMPHelpers.ConvertConnectionSettings(Settings);
            // A fresh comms object is made on every start because Stop disposes the old one and
            // clears the field.
            _cmpComms = new CMPComms();

            _cmpComms.Response += HandleCommsResponse;
            
            success = _cmpComms.Go(settings);
            
            Log.Info("CMP connection started for address {0}. Go status={1}", Settings.Address, success.ToString(CultureInfo.InvariantCulture));

            if (success)
            {
                // Cached monitors are started only when the comms start succeeds; after a failure
                // they stay idle until the next successful Go.
                foreach (IValueMonitor monitor in _monitorCache.Values)
                {
                    monitor.Start();
                }
            }

            Status = (success == true) ? ConnectionStatus.Online : ConnectionStatus.Stopped;

            return Status;
        }

        /// <summary>
        /// Starts the connection to CMP devices.
        /// </summary>
        /// <returns></returns>
        public ConnectionStatus Go(ConnectionSettings settings)
        {
            // The new settings replace the old without moving the ConnectionSettingsChanged
            // subscription, which stays on the settings given to the constructor.
            Settings = settings;
            return Go();
        }

        /// <summary>
        /// Stops the CMP driver
        /// </summary>
        /// <returns></returns>
        public ConnectionStatus Stop()
        {
            // Skipped when never started or already stopped, so a second Stop neither changes
            // status nor disposes twice.
            if (_cmpComms != null)
            {
                // Status is set before the comms are disposed, so IsOnline is already false while
                // the monitors stop.
                Status = ConnectionStatus.Stopped;

                foreach (IValueMonitor monitor in _monitorCache.Values)
                {
                    monitor.Stop();
                }

                _cmpComms.Dispose();
                _cmpComms = null;
                Log.Info("CMP comms stopped for address {0}", Settings.Address);
            }

            return Status;
        }

        /// <summary>
        /// Stops the CMP driver and disposes of all value monitors, so that no further
        /// CMP requests can be made.
        /// </summary>
        /// <returns></returns>
        public ConnectionStatus Terminate()
        {
            // The subscription is removed first so that no address change during shutdown can
            // restart the comms.
            Settings.ConnectionSettingsChanged -= OnCommsAddressChanged;
            Stop();

            // Works on a snapshot, since disposing a monitor can remove its entry from the cache
            // through OnValueMonitorDisposing.
            foreach(var monitorKvp in _monitorCache.ToList())
            {
                monitorKvp.Value.Dispose();
            }

            Status = ConnectionStatus.Terminated;

            Log.Info("CMP comms terminated for address {0}", Settings.Address);

            return Status;
        }

        /// <summary>
        /// Returns an instance of ICommsFileOperations providing methods that may be called to
        /// invoke file operations.
        /// </summary>
        /// <returns></returns>
        public ICommsFileOperations FileOperations {
            get 
            {
                Log.Trace("FileOperations object created");
                // A new file operations object is made on every read of this property.
                return new CMPFileOperations(Settings);
            }
        }

        /// <summary>
        /// CMP devices are not supported by the ICommsOperations interface, so this method
        /// always returns null and logs a warning.
        /// </summary>
        /// <returns></returns>
        public ICommsOperations Operations 
        {
            get
            {
                Log.Warn("Operations object requested but not supported");
                return null;
            }
        }

        /// <summary>
        /// Shuts down the connection
        /// </summary>
        public void Dispose()
        {
            Terminate();
        }

        /// <summary>
        /// Whether the connection is open
        /// </summary>
        public bool IsOnline
        {
            // NoResponse still counts as online so that requests keep going out, and the first
            // non-timeout reply moves the status back to Online.
            get { return Status == ConnectionStatus.Online || Status == ConnectionStatus.NoResponse; }
        }

        #endregion IConnection Methods

        /// <summary>
        /// Only three moves are accepted: Online to NoResponse, NoResponse to Online, and any state
        /// to MatchError. Every other request is ignored.
        /// </summary>
        internal override void SetConnectionStatus(ConnectionStatus newStatus)
        {
            Log.Trace("SetConnectionStatus. Current status={0}, Requested new status={1}", Status, newStatus);

            // Going from Online to NoResponse is indicated by a No Response timeout
            if (Status == ConnectionStatus.Online && newStatus == ConnectionStatus.NoResponse)
            {
                Status = ConnectionStatus.NoResponse;
            }
            else if (Status == ConnectionStatus.NoResponse && newStatus == ConnectionStatus.Online)
            {
                Status = ConnectionStatus.Online;

                // Trigger requery of identity when stepping from NoResponse back to Online, to
                // make sure the device is really present.
                _identifier.RequeryIdentity(out _, this);
            }
            else if(newStatus == ConnectionStatus.MatchError)
            {
                Status = newStatus;
            }
        }

        internal override IConnection Clone()
        {
            // The clone shares this Settings instance, so both connections react to the same
            // address changes.
            return new CMPConnection(_connectionManager, Settings, DeviceIdentification);
        }

        internal override void SuppressCommsLossNotification(int duration)
        {
            //not supported on CMP
        }

        #region private methods

        /// <summary>
        /// Handles responses from the CMP DataLoop
        /// Passes updated parameters on as events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleCommsResponse(object sender, CommsResponseEventArgs e)
        {
            // Any reply other than a timeout shows the device answered, so NoResponse goes back to
            // Online before the reply is handled.
            if (!(e.Response is TimeoutResponse) && Status == ConnectionStatus.NoResponse)
            {
                Status = ConnectionStatus.Online;
            }

            if (e.Response is ReadResponse)
            {
                ReadResponse rResp = (ReadResponse)e.Response;
                ParameterValueRequest handler = ParameterValueReturn;
                if (handler != null)
                {
                    handler(rResp.ReadRequest.Menu, rResp.ReadRequest.Parameter,
                        new PValue(rResp.Value, rResp.Exponent, CMPHelpers.ConvertValueStatus(rResp.Status)));
                }
            }
            else if (e.Response is ReadListResponse)
            {
                ReadListResponse rlResp = (ReadListResponse)e.Response;
                Dictionary<ParameterNumber, PValue> values = new Dictionary<ParameterNumber, PValue>(rlResp.Values.Length);
                for (int i = 0; i < rlResp.Values.Length; ++i)
                {
                    // Dictionary.Add throws if the response lists the same menu and parameter
                    // twice.
                    values.Add(new ParameterNumber(rlResp.Values[i].Menu, rlResp.Values[i].Parameter),
                               new PValue(rlResp.Values[i].Value, rlResp.Values[i].Exponent, 
                               (rlResp.Values[i].Ok ? ValueStatus.Ok : ValueStatus.OtherError)));
                }

                ParameterValuesRequest handler = ParameterValuesReturn;
                if (handler != null)
                {
                    handler(values);
                }
            }
            else if (e.Response is TimeoutResponse)
            {
                Log.Trace("Timeout received for request {0}", e.Response.Request);
                // Each timeout moves the status to NoResponse and does not stop the connection.
                Status = ConnectionStatus.NoResponse;

                if (e.Response.Request is FenveZa.Comms.CMPInterop.ReadRequest)
                {
                    ParameterValueRequest handler = ParameterValueReturn;
                    if (handler != null)
                    {
                        FenveZa.Comms.CMPInterop.ReadRequest request = (FenveZa.Comms.CMPInterop.ReadRequest)e.Response.Request;
                        handler(request.Menu, request.Parameter,
                            new PValue(0, 0, ValueStatus.ResponseTimeout));
                    }
                }
                else if (e.Response.Request is ReadListRequest)
                {
                    ParameterValuesRequest handler = ParameterValuesReturn;
                    if (handler != null)
                    {
                        ReadListRequest request = (ReadListRequest)e.Response.Request;
                        int count = request.Parameters.Length;
                        Dictionary<ParameterNumber, PValue> values = new Dictionary<ParameterNumber, PValue>(count);
                        for (int i = 0; i < count; ++i)
                        {
                            // Here too a parameter requested twice makes Add throw.
                            values.Add(new ParameterNumber(request.Parameters[i].Menu, request.Parameters[i].Parameter),
                                new PValue(0, 0, ValueStatus.ResponseTimeout));
                        }
                        handler(values);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Triggered when communication address has changed. Will restart the connection
        /// and all the running monitors.
        /// </summary>
        private void OnCommsAddressChanged(object sender, EventArgs e)
        {
            Log.Info("OnCommsAddressChanged: New address={0}", Settings.Address);

            // Only a running connection is restarted. A stopped one picks up the new address on
            // its next Go through ConvertConnectionSettings.
            if (IsOnline)
            {
                Log.Info("OnCommsAddressChanged: Restarting connection and value monitors.");

                // Stop and start the connection
                _cmpComms.Stop();
                _cmpComms.Go(CMPHelpers.ConvertConnectionSettings(Settings));

                // Restart monitors
                foreach (IValueMonitor monitor in _monitorCache.Values)
                {
                    // Only active monitors are bounced, so an idle monitor is not started by an
                    // address change.
                    if(monitor.IsActive)
                    {
                        monitor.Stop();
                        monitor.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Receives notification that the IValueMonitor item is being disposed, and clears
        /// its cache entry.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnValueMonitorDisposing(object sender, EventArgs e)
        {
            // Only ECMPValueMonitor senders are handled here. The monitors this class creates are
            // CMPValueMonitor, so whether their entries are removed depends on that type.
            if (sender is ECMPValueMonitor)
            {
                ECMPValueMonitor monitor = (ECMPValueMonitor)sender;

                Log.Trace("Disposing of ValueMonitor for node {0}", Settings.Address);

                monitor.MonitorDisposing -= OnValueMonitorDisposing;

                // Found by reference to the monitor. Null when the monitor is no longer cached, in
                // which case nothing is removed.
                var key = _monitorCache.Where(valueMonitor => valueMonitor.Value == sender).Select(valueMonitor => valueMonitor.Key).FirstOrDefault();

                if (key != null)
                {
                    _monitorCache.Remove(key);
                }
            }
        }

        /// <summary>
        /// Handles the outcome of identification, updating the status or stopping
        /// the connection if the device does not match.
        /// </summary>
        private void HandleIdentificationResult()
        {
            switch (_identifier.IdentificationStatus)
            {
                // As a comms subsystem, we don't recognise the result of a requery (assumed to be the
                // same as the first identification result.
                case IdentificationStatus.NotRequiredRequery:
                    break;

                // Device detected and identified.
                case IdentificationStatus.Match:
                    break;

                // Identification failure but device detected at the correct address.
                case IdentificationStatus.MatchError:
                    break;

                // Could not detect the device
                case IdentificationStatus.NoResponse:
                    Status = ConnectionStatus.NoResponse;
                    break;

                // Device was detected but did not match identification, so we wish to stop comms.
                case IdentificationStatus.Mismatch:
                    Log.Info("Device mismatch.");
                    // Stop sets the status to Stopped, then it is moved to MatchError. Because Go
                    // only starts from Stopped, the connection is not restarted afterwards.
                    Stop();
                    Status = ConnectionStatus.MatchError;
                    break;

                // Not used by the comms layer.
                case IdentificationStatus.NotRequired:
                    break;

                default:
                    break;
            }
        }
        #endregion


        public IValueProviderRawRead RawReadValueProvider  { get { return null; } }
    }
}
