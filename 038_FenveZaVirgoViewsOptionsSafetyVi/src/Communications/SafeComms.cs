/*
 * Lets safety views read device parameters, write files and send tunnelled command frames over an
 * asynchronous comms user, with a black-channel header on each message. Initialise builds the
 * protocol from connection settings and starts the comms. Each public request checks the status
 * and a single busy flag, then sends one asynchronous request. Its reply reaches OnResponse, which
 * picks a handler by response type; the handlers raise this class's events. Parameter reads are
 * queued and sent one at a time, and the first file write on a connection is deferred until an
 * info reply has set the transmit buffer size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyUtilities;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Communications
{
    public partial class SafeComms : ISafeComms, IDisposable
    {
        /// <summary>
        /// Raised once per handled read with menu, parameter and value. Failures arrive as a PValue
        /// carrying an Invalid, FailRead or FailDataType status rather than as an exception.
        /// </summary>
        public event ParameterValueRequest ParameterValueReturn;
        public event EventHandler<TransferProgressEventArgs> FileTransferProgressChanged;
        public event EventHandler<TransferCompleteEventArgs> FileTransferComplete;
        /// <summary>
        /// Raised when a tunnel frame reply arrives, or with a null response when a pending command
        /// gets no response data.
        /// </summary>
        public event EventHandler<TunnelFrameResponseArgs> CommandReturn;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Passed to the comms server in CreateProtocolObject to select its custom protocol for ADS
        /// connections.
        /// </summary>
        private static Guid ADSProtocolIdentifier = new Guid("CBBB9375-5EB4-4E58-8AA7-C3017181D498");
        /// <summary>
        /// Static, so each new instance overwrites the thread recorded by earlier ones;
        /// AssertThreadAffinity compares against the thread of the most recently constructed
        /// instance.
        /// </summary>
        private static int _threadId;

        /// <summary>
        /// Pending parameter reads in request order; only the one held in _pid is in flight at a
        /// time.
        /// </summary>
        private readonly Queue<ParameterId> _readRequestBuffer = new Queue<ParameterId>();

        private readonly SafetyComponent _safetyComponent;

        private ASynchronousCommsUser _comms;
        private CommsAddress _address;
        /// <summary>
        /// One flag gates every kind of request. While a read, file write, command or info request
        /// is outstanding, WriteFile and SendCommand return false instead of queueing.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Marks the outstanding request as a read, so a response with no data can be routed to
        /// OnReadResponse.
        /// </summary>
        private bool _readRequestActive;
        /// <summary>
        /// Start time of the current file write, used to report the elapsed transfer time on
        /// completion.
        /// </summary>
        private DateTime _onlineTime;
        private T_STATUS _status;
        private LidWrapper _lid;
        /// <summary>
        /// Header of the last transmitted message; CreateBcHeaders updates it by ref, and
        /// CheckBcHeaders compares each incoming header against it.
        /// </summary>
        private BchWrapper _requestBch;
        /// <summary>
        /// The read currently in flight. It labels the reply raised to subscribers and supplies the
        /// precision used when converting the value.
        /// </summary>
        private ParameterId _pid;
        /// <summary>
        /// Set once an info reply has adjusted the transmit buffer size; reset on every Initialise,
        /// so each connection asks again.
        /// </summary>
        private bool _hasSetTxBufferSize;
        /// <summary>
        /// Deferred file write that OnResponse runs after an info reply or a response without data
        /// arrives.
        /// </summary>
        private Action _postInfoReponseAction;
        /// <summary>
        /// Non-null while a tunnel frame command awaits its reply, so OnResponse can attribute a
        /// response without data to that command.
        /// </summary>
        private TunnelFrameRequest _currentRequest;

        /// <summary>
        /// Status starts as FAILED, so WriteFile and SendCommand are refused until Initialise
        /// succeeds.
        /// </summary>
        internal SafeComms(SafetyComponent safetyComponent)
        {
            _threadId = Thread.CurrentThread.ManagedThreadId;
            _status = T_STATUS.FAILED;
            _safetyComponent = safetyComponent;

            Logger.Info("Safe comms created.");
        }

        public T_STATUS Status
        {
            get
            {
                return _status;
            }
        }

        public bool IsBusy
        {
            get
            {
                return _busy;
            }
        }

        public void Dispose()
        {
            Release();
        }

        /// <summary>
        /// Any earlier connection is released first, which unhooks its handlers and clears the read
        /// queue. Returns true only when Go reports OK; an exception while creating or starting the
        /// comms leaves status FAILED.
        /// </summary>
        public bool Initialise(ConnectionSettings connectionSettings, LidWrapper lid)
        {
            AssertThreadAffinity();

            if (_comms != null)
            {
                Release();
            }

            _address = connectionSettings.Address;
            var protocol = CreateProtocolObject(connectionSettings);
            _lid = lid;
            _busy = false;
            _hasSetTxBufferSize = false;

            try
            {
                _comms = new ASynchronousCommsUser();
                _comms.MessageReceived += OnMessageReceived;
                _comms.MessageTransmit += OnMessageTransmit;
                _comms.FileTransferProgressChanged += OnFileTransferProgressChanged;
                _comms.Response += OnResponse;
                // Notifications start on, so OnMessageTransmit and OnMessageReceived add and check
                // headers from the first message; the BlackChannelActive property toggles this
                // flag afterwards.
                _comms.NotifyOnTransmitAndReceive = true;

                _status = _comms.Go(protocol);
                _readRequestBuffer.Clear();

                Logger.Info("Safe comms is initialised.");
            }
            catch (Exception e)
            {
                Logger.Error("Safe comms failed to initialise: " + e.Message);
                _status = T_STATUS.FAILED;
            }

            return _status == T_STATUS.OK;
        }

        /// <summary>
        /// Maps the connection protocol to a comms server protocol. Any protocol not listed logs a
        /// warning and returns null.
        /// </summary>
        public static CommsServer.Protocol CreateProtocolObject(ConnectionSettings settings)
        {
            CommsServer.Protocol protocol = null;

            switch (settings.Protocol)
            {
                case Connection.Protocol.RTU:
                    // The baud setting is cast straight to the comms server's baud enum, so its
                    // numeric value has to match that enum's members.
                    protocol = CommsServer.Protocol.RTUProtocol(settings.ComPort, (CommsServer.BaudRate.T_BAUD_RATE)settings.BaudRateEnumValue);
                    break;
                case Connection.Protocol.Ethernet:
                    protocol = CommsServer.Protocol.EthernetProtocol();
                    break;
                case Connection.Protocol.Bluetooth:
                    protocol = CommsServer.Protocol.BluetoothLEProtocol();
                    break;
                case Connection.Protocol.ADS:
                    protocol = CommsServer.Protocol.CustomProtocol(ADSProtocolIdentifier);
                    break;
                default:
                    Logger.Warn("Create protocol object returned null as device connection protocol is not supported");
                    break;
            }
            return protocol;
        }

        /// <summary>
        /// Handlers are detached before Stop and Dispose so later callbacks from the old comms do
        /// not reach this instance. Status returns to FAILED, so WriteFile and SendCommand are
        /// refused until Initialise runs again.
        /// </summary>
        public void Release()
        {
            AssertThreadAffinity();

            if (_comms != null)
            {
                _comms.Response -= OnResponse;
                _comms.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                _comms.MessageReceived -= OnMessageReceived;
                _comms.MessageTransmit -= OnMessageTransmit;
                _comms.Stop();
                _comms.Dispose();
                _comms = null;
            }

            _status = T_STATUS.FAILED;
            _readRequestBuffer.Clear();

            Logger.Info("Safe comms is released.");
        }

        /// <summary>
        /// Drops queued reads only; the read already in flight and the busy flag are left as they
        /// are.
        /// </summary>
        public void Clear()
        {
            _readRequestBuffer.Clear();
        }

        /// <summary>
        /// Reads are always enqueued, and sending starts only when idle. Example: requesting 1.1
        /// then 1.2 while idle sends 1.1 at once; 1.2 goes out when OnResponse handles the 1.1
        /// reply.
        /// </summary>
        public void RequestValue(int menuNumber, int parameterNumber, PValue value)
        {
            AssertThreadAffinity();

            if (_status != T_STATUS.OK)
            {
                Logger.Trace("Safe comms RequestValue() not possible as safe comms has not been initialised correctly");
            }

            _readRequestBuffer.Enqueue(new ParameterId(menuNumber, parameterNumber, value));

            if (!_busy)
            {
                _busy = true;
                ReadRequest();
            }
        }

        /// <summary>
        /// Returns false without sending while uninitialised or busy. On success,
        /// FileTransferComplete reports the outcome when the device replies.
        /// </summary>
        public bool WriteFile(byte[] bytes, string destinationFile, bool blackChannelActive = true)
        {
            AssertThreadAffinity();

            if (_status != T_STATUS.OK)
            {
                Logger.Trace("Safe comms WriteFile() not possible as safe comms has not been initialised correctly");
                return false;
            }

            if (_busy)
            {
                Logger.Trace("Safe comms WriteFile() not possible while comms is busy");
                return false;
            }

            var status = T_STATUS.OK;
            // The lambda assigns the outer status, so the return value reflects the write only if
            // it runs here. When it is deferred behind an info request, status is still OK and
            // true is returned.
            TxBufferCheckedRequest(() =>
            {
                _busy = true;
                _onlineTime = DateTime.Now;
                BlackChannelActive = blackChannelActive;

                try
                {
                    // The file layer's integrity option follows the same flag that turns the
                    // header notifications on or off.
                    var fileWriteOptions = blackChannelActive ? FileWriteOptions.EnableBlackChannelIntegrity : FileWriteOptions.None;
                    var request = new FileWriteBytesMessageRequest(bytes, destinationFile, fileWriteOptions);
                    status = _comms.FileWriteBytes(_address, request);
                }
                catch (Exception e)
                {
                    Logger.Error("Safe comms failed FileWriteBytes request: " + e.Message);
                    status = T_STATUS.FAILED;
                }

                // On failure no reply will come to clear busy, so it is cleared here; on success
                // the completion handler clears it.
                if (status != T_STATUS.OK)
                {
                    _busy = false;
                }
            });

            return status == T_STATUS.OK;
        }

        /// <summary>
        /// Same flow as the byte overload, but the comms reads the source file from disk, and its
        /// reply is a FileWriteDiskMessageResponse.
        /// </summary>
        public bool WriteFile(string sourceFile, string destinationFile, bool blackChannelActive = true)
        {
            AssertThreadAffinity();

            if (_status != T_STATUS.OK)
            {
                Logger.Trace("Safe comms WriteFile() not possible as safe comms has not been initialised correctly");
                return false;
            }

            if (_busy)
            {
                Logger.Trace("Safe comms WriteFile() not possible while comms is busy");
                return false;
            }

            var status = T_STATUS.OK;
            TxBufferCheckedRequest(() =>
            {
                _busy = true;
                _onlineTime = DateTime.Now;
                BlackChannelActive = blackChannelActive;

                try
                {
                    var fileWriteOptions = blackChannelActive ? FileWriteOptions.EnableBlackChannelIntegrity : FileWriteOptions.None;
                    var request = new FileWriteDiskMessageRequest(sourceFile, destinationFile, fileWriteOptions);
                    status = _comms.FileWriteDisk(_address, request);
                }
                catch (Exception e)
                {
                    Logger.Error("Safe comms failed FileWriteDisk request: " + e.Message);
                    status = T_STATUS.FAILED;
                }

                if (status != T_STATUS.OK)
                {
                    _busy = false;
                }
            });

            return status == T_STATUS.OK;
        }

        /// <summary>
        /// Only the uninitialised case returns early; when not busy, the cancel is still passed to
        /// the comms after the trace.
        /// </summary>
        public void CancelFileTransfer()
        {
            AssertThreadAffinity();

            if (_status != T_STATUS.OK)
            {
                Logger.Trace("Safe comms CancelFileTransfer() not possible as safe comms has not been initialised correctly");
                return;
            }

            if (!_busy)
            {
                Logger.Trace("Safe comms CancelFileTransfer() not possible as no operation is in progress.");
            }

            Logger.Debug("Cancelling file transfer.");
            _comms.CancelTransfer();
        }

        /// <summary>
        /// One command at a time. _currentRequest is set before sending so a reply or a response
        /// without data can be matched to it, and it is cleared on any failure so a later empty
        /// response is not taken for this command.
        /// </summary>
        public bool SendCommand(TunnelFrameRequest request, bool blackChannelActive)
        {
            AssertThreadAffinity();

            if (_status != T_STATUS.OK)
            {
                Logger.Trace("Safe comms SendCommand() not possible as safe comms has not been initialised correctly");
                return false;
            }

            if (_busy)
            {
                Logger.Trace("Safe comms SendCommand() not possible while comms is busy");
                return false;
            }

            _busy = true;
            _currentRequest = request;
            BlackChannelActive = blackChannelActive;

            var status = T_STATUS.OK;
            try
            {
                status = _comms.TunnelFrame(_address, request);
            }
            catch (Exception e)
            {
                Logger.Error("Safe comms failed TunnelFrame request: " + e.Message);
                status = T_STATUS.FAILED;
                _currentRequest = null;
            }

            if (status != T_STATUS.OK)
            {
                _busy = false;
                _currentRequest = null;
            }

            return status == T_STATUS.OK;
        }

        /// <summary>
        /// The progress trace and the forwarded event occur only when there is a subscriber.
        /// </summary>
        private void OnFileTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            AssertThreadAffinity();

            var handler = FileTransferProgressChanged;
            if (handler != null)
            {
                Logger.Trace("Safe comms OnFileTransferProgressChanged() response: File transfer percentage:{0}, File size:{1}",
                    e.ProgressPercentage, e.FileSize);

                handler(this, new TransferProgressEventArgs(e.ProgressPercentage, e.FileSize, e.BytesTransferred));
            }
        }

        /// <summary>
        /// Every response arrives here. A response with no data goes to a pending command first,
        /// then to an active read; otherwise the concrete response type selects the handler.
        /// </summary>
        private void OnResponse(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status)
        {
            if (responseData == null)
            {
                Logger.Debug("Safe comms OnResponse - no response. Status = {0}", status);

                if (_currentRequest != null)
                {
                    _currentRequest = null;
                    _busy = false;
                    CommandReturn?.Invoke(this, new TunnelFrameResponseArgs(null, status));
                }
                else if (_readRequestActive)
                {
                    OnReadResponse(null, status);
                }
            }
            else if (responseData is FileWriteDiskMessageResponse)
            {
                OnFileDiskResponse(responseData, status);
            }
            else if (responseData is FileWriteBytesMessageResponse)
            {
                OnFileBytesResponse(responseData, status);
            }
            else if (responseData is ECMPReadResponse)
            {
                OnReadResponse(responseData, status);
            }
            else if (responseData is TunnelFrameResponse)
            {
                _currentRequest = null;
                OnTunnelFrameResponse(responseData, status);
            }
            else if (responseData is ECMPInfoResponse)
            {
                var infoResponse = responseData as ECMPInfoResponse;
                // The device reports its whole buffer, and the black-channel header length is
                // subtracted so a message carrying the header still fits. Example: a 256-byte
                // buffer with a 16-byte header gives 240 bytes.
                var bufferSizeBytes = infoResponse.BufferSizeBytes - HeaderOptions.GetDataLength(HeaderOptionIdentifier.BlackChannelHeader);
                Logger.Trace("Safe comms OnResponse(), adjusting buffer size to: " + bufferSizeBytes);
                _comms.MaxTransmitBufferSizeBytes = bufferSizeBytes;
                _hasSetTxBufferSize = true;
            }
            else
            {
                string name = responseData != null ? responseData.GetType().Name : "unknown";
                Logger.Trace("Safe comms OnResponse(), response is unexpected message type: " + name);
                // An unexpected reply type releases busy, so later requests are not blocked.
                _busy = false;
            }

            // Any queued reads are drained here, one request per response, so each reply starts
            // the next read. Busy is held for the read sent, so its reply is not dropped as stale.
            if (_readRequestBuffer.Count > 0)
            {
                _busy = true;
                ReadRequest();
            }

            // The deferred write also runs after a response without data, in which case the buffer
            // size stays unset and the next write asks again. It runs after the read queue has
            // been drained.
            if (_postInfoReponseAction != null)
            {
                if (responseData is ECMPInfoResponse || responseData == null)
                {
                    _postInfoReponseAction();
                    _postInfoReponseAction = null;
                }
            }
            return;
        }

        /// <summary>
        /// Busy is cleared before the event is raised, so a subscriber can start the next operation
        /// from its handler. Elapsed time is measured from _onlineTime.
        /// </summary>
        private void OnFileBytesResponse(object responseData, T_RESPONSE_STATUS status)
        {
            AssertThreadAffinity();

            _busy = false;

            var fileResponse = responseData as FileWriteBytesMessageResponse;
            var fileStatus = fileResponse.Status;

            var handler = FileTransferComplete;
            if (handler != null)
            {
                Logger.Trace("Safe comms OnFileBytesResponse() response: File transfer status:{0}, File status:{1}", status, fileStatus);

                handler(this, new TransferCompleteEventArgs(ToTransferStatus(status), fileStatus.ToConnectionFileStatus(), (DateTime.Now - _onlineTime), null));
            }
        }

        /// <summary>
        /// A reply that arrives while not busy is discarded. Busy stays set when more reads are
        /// queued, because OnResponse sends the next one straight after.
        /// </summary>
        private void OnReadResponse(object responseData, T_RESPONSE_STATUS status)
        {
            AssertThreadAffinity();

            if (!_busy)
            {
                return;
            }

            _busy = _readRequestBuffer.Count > 0;
            _readRequestActive = false;

            // Timeout and cancellation report decimal.MaxValue with Invalid status; the other
            // early failures below report FailRead.
            if (status == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT || status == T_RESPONSE_STATUS.FAILED_CANCELLED)
            {
                Logger.Info("Parameter {1}.{2} read timed out (status = {0})", status, _pid.MenuNumber, _pid.ParamNumber);
                ParameterValueReturn?.Invoke(_pid.MenuNumber, _pid.ParamNumber, new PValue(decimal.MaxValue, ValueStatus.Invalid));
                return;
            }

            if (!(responseData is ECMPReadResponse readResponse))
            {
                ParameterValueReturn?.Invoke(_pid.MenuNumber, _pid.ParamNumber, new PValue(decimal.MaxValue, ValueStatus.FailRead));
                return;
            }

            // Values are accepted only while black-channel notifications are on; otherwise the
            // read reports FailRead.
            if (!BlackChannelActive)
            {
                ParameterValueReturn?.Invoke(_pid.MenuNumber, _pid.ParamNumber, new PValue(decimal.MaxValue, ValueStatus.FailRead));
                return;
            }

            PValue pvalue;
            // The value is used only when exactly one value came back with OK status and the
            // echoed request names the parameter awaited. Anything else, such as a late reply to
            // an earlier read, gives 0 with FailRead.
            if (readResponse.ParameterValues.Count == 1 && status == T_RESPONSE_STATUS.OK &&
                readResponse.Request.Parameters[0].Menu == _pid.MenuNumber &&
                readResponse.Request.Parameters[0].Parameter == _pid.ParamNumber)
            {
                var pValueAndStatus = readResponse.ParameterValues[0];

                try
                {
                    // The precision comes from the PValue passed to RequestValue, not from the
                    // device; the device's status is cast to ValueStatus.
                    pvalue = ConvertFromParameterValue(pValueAndStatus.Value, _pid.Value.Precision, (ValueStatus)pValueAndStatus.Status);
                }
                catch (Exception e)
                {
                    Logger.Error("Safe comms failed ConvertFromParameterValue() : " + e.Message);
                    pvalue = new PValue(0.0M, ValueStatus.FailDataType);
                }
            }
            else
            {
                pvalue = new PValue(0.0M, ValueStatus.FailRead);
            }

            var handler = ParameterValueReturn;
            if (handler != null)
            {
                Logger.Trace("Safe comms OnReadWithTypeResponse() read response: #{0}.{1}={2}. Status={3}", _pid.MenuNumber, _pid.ParamNumber, pvalue, status);

                handler(_pid.MenuNumber, _pid.ParamNumber, pvalue);
            }
        }

        /// <summary>
        /// A tunnel reply ends the command: busy is cleared, and the response and status go
        /// unchanged to CommandReturn.
        /// </summary>
        private void OnTunnelFrameResponse(object responseData, T_RESPONSE_STATUS status)
        {
            AssertThreadAffinity();

            _busy = false;

            var response = responseData as TunnelFrameResponse;

            CommandReturn?.Invoke(this, new TunnelFrameResponseArgs(response, status));
        }

        /// <summary>
        /// Each outgoing message gets a header built from its payload, the LID and the message id.
        /// If building fails, the message is cancelled rather than sent without a header.
        /// </summary>
        private void OnMessageTransmit(object sender, MessageTransmissionEventArgs e)
        {
            var result = _safetyComponent.CreateBcHeaders(ref _requestBch, e.Payload, _lid, (int)e.MessageId);
            if (result == CreateBcHeadersResult.NoErrors)
            {
                e.HeaderOptions.Add(HeaderOptionIdentifier.BlackChannelHeader, _requestBch.ToBytes());
            }
            else
            {
                // Dispatcher.Invoke is synchronous, so this handler waits for the UI thread to
                // write the trace before cancelling.
                Application.Current.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        Logger.Trace("Safe comms OnMessageTransmit() error: " + result.ToString());
                    }));

                e.Cancel = true;
            }
        }

        /// <summary>
        /// A reply is marked invalid when it lacks a black-channel header or its header fails the
        /// check against the last request header.
        /// </summary>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            if (e.HeaderOptions != null && e.HeaderOptions.Get(HeaderOptionIdentifier.BlackChannelHeader, out var headerCheckSequence))
            {
                var responseBch = new BchWrapper(headerCheckSequence);
                var result = _safetyComponent.CheckBcHeaders(responseBch, _requestBch, e.Payload, _lid);

                if (result != CheckBcHeadersResult.NoErrors)
                {
                    e.Invalid = true;
                    Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Logger.Trace("Safe comms OnMessageReceived() error: " + result.ToString());
                        }));
                }
            }
            else
            {
                e.Invalid = true;
                Application.Current.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        Logger.Trace("Safe comms OnMessageReceived(), HeaderOptions.Get() failed");
                    }));
            }
        }

        /// <summary>
        /// Wraps the comms notification flag, so turning it off also stops headers being added and
        /// checked. While uninitialised, the getter returns false and the setter does nothing.
        /// </summary>
        private bool BlackChannelActive
        {
            get
            {
                AssertThreadAffinity();

                if (_status != T_STATUS.OK || _comms == null)
                {
                    Logger.Trace("Safe comms BlackChannelActive getter not possible as safe comms has not been initialised correctly");
                    return false;
                }

                return _comms.NotifyOnTransmitAndReceive;
            }
            set
            {
                AssertThreadAffinity();

                if (_status != T_STATUS.OK || _comms == null)
                {
                    Logger.Trace("Safe comms BlackChannelActive setter not possible as safe comms has not been initialised correctly");
                    return;
                }

                _comms.NotifyOnTransmitAndReceive = value;
                // If the comms does not keep notifications on after being asked, an exception is
                // thrown rather than sending without headers.
                if (value == true && _comms.NotifyOnTransmitAndReceive != value)
                {
                    throw new InvalidOperationException("Failed to activate black channel comms");
                }
            }
        }

        /// <summary>
        /// Replaces the LID used for later header creation and checks; _requestBch is left as it
        /// is.
        /// </summary>
        public void SetLid(LidWrapper lid)
        {
            _lid = lid;
        }
        /// <summary>
        /// Sends the head of the queue; callers set busy first. Black channel is turned on for
        /// every read, because OnReadResponse rejects values received with it off.
        /// </summary>
        private void ReadRequest()
        {
            if (_readRequestBuffer.Count > 0)
            {
                _pid = _readRequestBuffer.Dequeue();

                var request = new ECMPReadRequest(_pid.MenuNumber, _pid.ParamNumber);

                var status = _status;
                BlackChannelActive = true;

                if (status == T_STATUS.OK)
                {
                    try
                    {
                        // Set before sending, so a response without data that arrives during the
                        // Read call is routed to the read.
                        _readRequestActive = true;
                        status = _comms.Read(_address, request);
                    }
                    catch(Exception e)
                    {
                        Logger.Error("Safe comms failed ReadWithType request: " + e.Message);
                        status = T_STATUS.FAILED;
                        _readRequestActive = false;
                    }
                }

                // A failed send goes through the normal response path as an empty read response
                // with FAILED_TO_TRANSMIT. The caller still gets a FailRead value, and OnResponse
                // moves on to the next queued read.
                if (status != T_STATUS.OK)
                {
                    var nullResponse = new ECMPReadResponse(request);
                    OnResponse(_comms, nullResponse, T_RESPONSE_STATUS.FAILED_TO_TRANSMIT);
                }
            }
        }

        /// <summary>
        /// Only writes a trace on a thread mismatch; the call carries on regardless.
        /// </summary>
        private void AssertThreadAffinity()
        {
            if (Thread.CurrentThread.ManagedThreadId != _threadId)
            {
                Logger.Trace("Safe comms is being used on a thread that it was not created on");
            }
        }

        /// <summary>
        /// Builds a PValue from the typed field that matches the device's data type, with the
        /// precision cast to byte. Unsigned 8- and 16-bit values are narrowed to byte and ushort
        /// first.
        /// </summary>
        private PValue ConvertFromParameterValue(ParameterValue parameterValue, int dpos, ValueStatus status)
        {
            switch (parameterValue.DataType)
            {
                case ParameterValue.T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE:
                    return new PValue(parameterValue.BOOLEANData) { Status = status };

                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT8_TYPE:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT16_TYPE:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT32_TYPE:
                    return new PValue(parameterValue.INTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE:
                    return new PValue((byte)parameterValue.UINTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE:
                    return new PValue((ushort)parameterValue.UINTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT32_TYPE:
                    return new PValue(parameterValue.UINTData, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT64_TYPE:
                    return new PValue(parameterValue.INT64Data, (byte)dpos, status);

                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT64_TYPE:
                    return new PValue(parameterValue.UINT64Data, (byte)dpos, status);

                // SINGLE_TYPE and any type not listed fall through to an unknown PValue and an
                // error log.
                case ParameterValue.T_PARAMETER_ACCESS_DATA.SINGLE_TYPE:
                    break;
            }

            Logger.Error("Safe comms ConvertFromParameterValue(), cannot convert parameter as data type {0} is un-handled", parameterValue.DataType);
            return PValue.CreateUnknownPValue();
        }

        /// <summary>
        /// Runs the action at once when the buffer size is known. Otherwise it marks busy, stores
        /// the action for OnResponse and sends an info request.
        /// </summary>
        private void TxBufferCheckedRequest(Action action)
        {
            if (_hasSetTxBufferSize)
            {
                action();
                return;
            }

            _postInfoReponseAction = action;
            _busy = true;
            // The info request goes out without headers; the deferred action later sets the flag
            // to match its own write.
            BlackChannelActive = false;

            var pResponse = _comms.Info(_address, new ECMPInfoRequest());

            // If the info request cannot be sent, the action runs immediately, without adjusting
            // the buffer size.
            if (pResponse != T_STATUS.OK)
            {
                _postInfoReponseAction = null;
                action();
            }
        }
    }

    /// <summary>
    /// Response is null when a command got no response data; Status then holds the comms response
    /// status.
    /// </summary>
    public class TunnelFrameResponseArgs : EventArgs
    {
        public TunnelFrameResponse Response { get; set; }
        public T_RESPONSE_STATUS Status;

        public TunnelFrameResponseArgs(TunnelFrameResponse response, T_RESPONSE_STATUS responseStatus)
        {
            Response = response;
            Status = responseStatus;
        }
    }
}
