using FenveZa.Connection;
using FenveZa.CommsServer.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// This class implements an ASynchronousCommsUser object, that can be used to send messages
    /// to devices and get responses from those devices.<br/>
    /// It uses a Response Delegate to send responses back from the device to.<br/>
    /// Because it is <em>non-blocking</em> there can be many calls outstanding that do not receive
    /// a response from the device yet.<br/>
    /// The object sets up a listener to pass messages to and from the device, and no further steps should
    /// need to be taken.
    /// </summary>
    /// <remarks>At a minimum the calling application must set up a suitable delegate handler
    /// that will receive messages asynchronously from the transport stream.</remarks>
    public class ASynchronousCommsUser : IECMPASynchronousMessageHandler, INonBlockingCommsUser, IDisposable
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly SynchronizationContext _context;

        /// <summary>
        /// The maximum byte size of Transmit Buffer for a message.
        /// </summary>
        /// <value>The maximum size of the ECM+ transmit buffer in bytes.</value>
        private int _maxTransmitBufferSize = ECMPTxRxLayer.MaxTransmitBuffer;

        /// <summary>
        /// Call this every time before starting up the object. Otherwise the PortManager will not
        /// have been initialised correctly. Should only be called once per instance.
        /// </summary>
        public ASynchronousCommsUser()
        {
            PortManager.Initialise();
            // Replies are posted to the context captured here, normally the creating thread's UI
            // context. With no current context, a plain SynchronizationContext posts to the thread
            // pool, so handlers can run on any thread.
            this._context = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>
        /// Protocol (port) in use.
        /// </summary>
        private PortManager.Port mPort;

        /// <summary>
        /// Release the port
        /// </summary>
        private void ReleasePort()
        {
            // Copies and clears the field before releasing. IsActive turns false at once, and a
            // second call does nothing.
            PortManager.Port port = this.mPort;
            if (port != null)
            {
                this.mPort = null;
                PortManager.ReleasePort(port);
            }
        }

        /// <summary>
        /// Sets the time limits for various functions of the ECMPTxRxLayer class
        /// For non-bluetooth comms protocols, all values are used.
        /// For bluetooth comms protocols, only the writeOrReadTimeoutMs and the fileTransferTimeoutMs
        /// parameters are used.
        /// </summary>
        /// <param name="timeouts">The time limits in milliseconds to calculate transmission times from.</param>
        public static void SetTimeouts(CommunicationsTimeouts timeouts) => ECMPMessageRequestBase.SetTimeouts(timeouts);

        /// <summary>
        /// Gets the time limits for various functions of the ECMPTxRxLayer class
        /// </summary>
        public static CommunicationsTimeouts Timeouts() => ECMPMessageRequestBase.Timeouts();

        #region IBlockingCommsUser Members

        public int MaxTransmitBufferSizeBytes
        {
            get
            {
                return this._maxTransmitBufferSize;
            }
            set
            {
                // Clamps to the layer's limits instead of rejecting the value. A value below the
                // lower limit becomes the lower limit, and one above the upper limit becomes the
                // upper limit.
                this._maxTransmitBufferSize = 
                    value < ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit
                    ? ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit
                    : (value > ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit
                        ? ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit
                        : value);
            }
        }

        /// <summary>
        /// A Boolean indicating whether the user is currently 'active' - that is whether he has
        /// started and not subsequently terminated.
        /// </summary>
        public bool IsActive => this.mPort != null;

        /// <summary>
        /// Enable the object ready to send and receive messages.
        /// </summary>
        /// <param name="protocol">The serial communications protocol</param>
        /// <returns>Operation failed or success</returns>
        public T_STATUS Go(Protocol protocol)
        {
            bool protocolChanged = true;

            // Asking again for the protocol already in use keeps the current port and returns OK.
            // A different protocol releases the old port before a new one is fetched.
            if (this.mPort != null)
            {
                if (this.mPort.PortProtocol.Equals(protocol))
                {
                    protocolChanged = false;
                }
                else
                {
                    this.ReleasePort();
                }
            }

            T_STATUS status = T_STATUS.OK;

            if (protocolChanged)
            {
                // Takes the status from PortManager; on a failure, the returned port decides
                // whether IsActive stays true.
                this.mPort = PortManager.ForProtocol(protocol, out status);
            }

            return status;
        }

        public Protocol TheProtocol => this.mPort?.PortProtocol;

        /// <summary>
        /// Disable the object so that no further messages can be sent or received.
        /// </summary>
        public void Stop()
        {
            this.ReleasePort();
        }

        /// <summary>
        /// Cancel file transfer.
        /// </summary>
        public void CancelTransfer()
        {
            // Does nothing when stopped; otherwise cancels only this user's transfer in the port
            // queue.
            if (this.mPort != null)
            {
                this.mPort.Queue.CancelFileTransfer(this);
            }
        }

        /// <summary>
        /// Transmit a message request.
        /// </summary>
        /// <param name="request">The request to be sent.</param>
        /// <returns>Operation failed or success</returns>
        public T_STATUS Transmit(MessageQueueRequest request)
        {
            // Every send path goes through here, so nothing is queued before Go has succeeded or
            // after Stop.
            if (this.mPort == null)
            {
                return T_STATUS.FAILED_NOT_REGISTERED;
            }

            this.mPort.Queue.AddMessage(request);
            return T_STATUS.OK;
        }

        #endregion

        /// <summary>
        /// Function: Identify<br/>
        /// Purpose : Sends an ECMP Identify Request to a device<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Identify(CommsAddress address, ECMPIdentifyRequest request)
        {
            // For a module in slots 1 to 3, the async check sends a read of the slot menu first.
            // AwaitResponse means that read is queued, and the identify request is sent later from
            // HandleMessageQueueResponse.
            IdentifiableStatus status = this.CanIdentify(address, request);
            if (status == IdentifiableStatus.AwaitResponse) { return T_STATUS.OK; }

            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: compound<br/>
        /// Purpose : Sends a compound request to a device<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Compound(CommsAddress address, ECMPCompoundRequest request)
        {
            // The slot check runs only when the compound holds an identify request; other
            // compounds are sent straight away.
            if (request.Requests.Any((r) => r is ECMPIdentifyRequest))
            {
                IdentifiableStatus status = this.CanIdentify(address, request);
                if (status == IdentifiableStatus.AwaitResponse) { return T_STATUS.OK; }
            }

            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: Info<br/>
        /// Purpose : Sends an ECMP Info Request to a device<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Info(CommsAddress address, ECMPInfoRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: Interrogate<br/>
        /// Purpose : Sends an ECMP Interrogate Request to a device<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Interrogate(CommsAddress address, ECMPInterrogateRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: Reset<br/>
        /// Purpose : Sends an ECMP Reset Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Reset(CommsAddress address, ECMPResetRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: RecorderSetup<br/>
        /// Purpose : Sends an ECMP Recorder Setup Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS RecorderSetup(CommsAddress address, ECMPRecorderSetupRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: RecorderRead<br/>
        /// Purpose : Sends an ECMP Recorder Read Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS RecorderRead(CommsAddress address, ECMPRecorderReadRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: RecorderCapabilities<br/>
        /// Purpose : Sends an ECMP Recorder Capabilities Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS RecorderCapabilities(CommsAddress address, ECMPRecorderCapabilitiesRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: TestMode<br/>
        /// Purpose : Sends an ECMP Test Mode Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS TestMode(CommsAddress address, ECMPTestModeRequestBase request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: TunnelFrame<br/>
        /// Purpose : Sends a TL_Frame Tunnel Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS TunnelFrame(CommsAddress address, TunnelFrameRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: Read<br/>
        /// Purpose : Sends an ECMP Read Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Read(CommsAddress address, ECMPReadRequest request)
        {
            // Requests that mix addressing schemes are refused here, before anything is queued.
            if (!request.IsSingleAddressingScheme())
            {
                return T_STATUS.FAILED_INVALID_REQUEST;
            }

            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: Read<br/>
        /// Purpose : Sends an ECMP Read Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="menu"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public T_STATUS Read(CommsAddress address, int menu, int parameter)
        {
            return Transmit(new MessageQueueRequest(address, new ECMPReadRequest(menu, parameter), this));
        }

        /// <summary>
        /// Function: ReadWithType<br/>
        /// Purpose : Sends an ECMP ReadWithType Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS ReadWithType(CommsAddress address, ECMPReadWithTypeRequest request)
        {
            if (!request.IsSingleAddressingScheme())
            {
                return T_STATUS.FAILED_INVALID_REQUEST;
            }

            return Transmit(new MessageQueueRequest(address, request, this));
        }

        public T_STATUS ReadWithType(CommsAddress address, int menu, int parameter)
        {
            return Transmit(new MessageQueueRequest(address, new ECMPReadWithTypeRequest(menu, parameter), this));
        }

        /// <summary>
        /// Function: Write<br/>
        /// Purpose : Sends an ECMP Write Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS Write(CommsAddress address, ECMPWriteRequest request)
        {
            if (!request.IsSingleAddressingScheme())
            {
                return T_STATUS.FAILED_INVALID_REQUEST;
            }

            var returnStatus = Transmit(new MessageQueueRequest(address, request, this));

            // Cached loop values for the written parameters are dropped once the write has been
            // queued. A write queued later can then be read back fresh.
            if (this.mPort != null)
            {
                this.mPort.InvalidateLoopParameters(address, request.Parameters);
            }

            return returnStatus;
        }

        /// <summary>
        /// Function: Write<br/>
        /// Purpose : Sends an ECMP Write Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="menu"></param>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <param name="dpos"></param>
        /// <returns></returns>
        public T_STATUS Write(CommsAddress address, int menu, int parameter, int value, int dpos)
        {
            // Goes through the request overload, so the addressing check and cache invalidation
            // still apply.
            return Write(address, new ECMPWriteRequest(menu, parameter, value, dpos));
        }

        /// <summary>
        /// Function: ObjectInfo<br/>
        /// Purpose : Sends an ECMP Object Info Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS ObjectInfo(CommsAddress address, ECMPObjectInfoRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: GetNextObjects<br/>
        /// Purpose : Sends an ECMP GetNextObjects Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS GetNextObjects(CommsAddress address, ECMPGetNextObjectsRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileDelete<br/>
        /// Purpose : Sends an ECMP File Delete Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileDelete(CommsAddress address, FileDeleteMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FolderCreate<br/>
        /// Purpose : Sends an ECMP Folder Create Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FolderCreate(CommsAddress address, FolderCreateMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileReadBytes<br/>
        /// Purpose : Sends an ECMP File ReadBytes Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileReadBytes(CommsAddress address, FileReadBytesMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileReadDisk<br/>
        /// Purpose : Sends an ECMP File ReadDisk Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileReadDisk(CommsAddress address, FileReadDiskMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileWriteBytes<br/>
        /// Purpose : Sends an ECMP File WriteBytes Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileWriteBytes(CommsAddress address, FileWriteBytesMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileWriteDisk<br/>
        /// Purpose : Sends an ECMP File Write Disk Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileWriteDisk(CommsAddress address, FileWriteDiskMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileIsWriteOnly<br/>
        /// Purpose : Sends an ECMP File Is Write Only check Message Request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileIsWriteOnly(CommsAddress address, FileIsWriteOnlyCheckMessageRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileExists<br/>
        /// Purpose : Sends an ECMP File Exists request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileExists(CommsAddress address, FileExistsRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileInfo<br/>
        /// Purpose : Sends an ECMP File Info request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileInfo(CommsAddress address, FileInfoRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: FileList<br/>
        /// Purpose : Sends an ECMP File List request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS FileList(CommsAddress address, FileListRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <inheritdoc/>
        public T_STATUS GetSyncInfo(CommsAddress address, ECMPSyncInfoRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <inheritdoc/>
        public T_STATUS CyclicLink(CommsAddress address, ECMPCyclicLinkRequestBase request)
        {
            // The same request type is sent with the legacy command here and the newer command in
            // CyclicLink2. The flag is set on the caller's object, so reusing it between the two
            // methods changes it.
            request.UseLegacyCommand = true;
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <inheritdoc/>
        public T_STATUS CyclicLink2(CommsAddress address, ECMPCyclicLinkRequestBase request)
        {
            request.UseLegacyCommand = false;
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <inheritdoc/>
        public T_STATUS GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: GetProgramStatus<br/>
        /// Purpose : Sends an ECMP Program Status request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS GetProgramStatus(CommsAddress address, ECMPProgramStatusRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Function: SetProgramControl<br/>
        /// Purpose : Sends an ECMP Program Control request<br/>
        /// In      : The address the device should respond from<br/>
        /// In      : The request to send.
        /// </summary>
        /// <param name="address">Who to send to</param>
        /// <param name="request">what to send</param>
        /// <returns></returns>
        public T_STATUS SetProgramControl(CommsAddress address, ECMPProgramControlRequest request)
        {
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
        /// Purpose : Message receipt handler<br/>
        /// Inputs  : The user object<br/>
        ///         : The message response<br/>
        ///         : The message status<br/>
        /// Remark  : This delegate is called by the handler when a message is received back
        /// from any device.
        /// </summary>
        public delegate void ResponseHandler(ASynchronousCommsUser User, object TheResponseData, T_RESPONSE_STATUS Status);
        public event ResponseHandler Response;

        public event EventHandler<FileTransferProgressChangedEventArgs> FileTransferProgressChanged;

        /// <summary>
        /// If this is true, the two message events will be published.
        /// </summary>
        public bool NotifyOnTransmitAndReceive { get; set; }

        /// <summary>
        /// Raised when a message is transmitted.
        /// </summary>
        public event EventHandler<MessageTransmissionEventArgs> MessageTransmit;

        /// <summary>
        /// Raised when a message is responded to.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Publishes a message transmission notification.
        /// </summary>
        public void OnMessageTransmit(MessageTransmissionEventArgs args)
        {
            // Events are raised only while a port is held and NotifyOnTransmitAndReceive is set.
            // They are raised on the calling thread, not posted to the captured context.
            if (this.IsActive && this.NotifyOnTransmitAndReceive && MessageTransmit != null)
            {
                MessageTransmit(this, args);
            }
        }

        /// <summary>
        /// Publishes a message received notification.
        /// </summary>
        public void OnMessageReceive(MessageReceivedEventArgs args)
        {
            if (this.IsActive && this.NotifyOnTransmitAndReceive && MessageReceived != null)
            {
                MessageReceived(this, args);

            }
        }

        /// <summary>
        /// Function: HandleMessageQueueResponse<br/>
        /// Purpose : Call the Response event handler with this data<br/>
        /// In      : Request<br/>
        /// In      : Response<br/>
        /// </summary>
        /// <remarks>The requests and responses are checked for Identify activity by the
        /// CanIdentifyRequest.
        /// </remarks>
        public void HandleMessageQueueResponse(MessageQueueRequest TheRequest, MessageQueueResponse TheResponse)
        {
            // A reply to the internal slot check is intercepted here. If the module can identify
            // itself, the held identify request is queued and the caller sees no reply for the
            // check.
            if (TheRequest.Request is ECMPCanIdentifyReadRequest identifyRequest)
            {
                if (TheResponse.Response is ECMPReadResponse identifyResponse)
                {
                    CanIdentifyResponse response = new CanIdentifyResponse(identifyResponse);
                    if (response.CanIdentify)
                    {
                        Transmit(new MessageQueueRequest(identifyRequest.InternalRequest.Address, identifyRequest.InternalRequest.Request, this));
                        return;
                    }
                    else
                    {
                        // If the module cannot identify itself, the caller gets the helper's
                        // timeout reply in place of the identify reply.
                        Logger.Log(NLog.LogLevel.Info, string.Format(SR.ECMPIdentifyNotSupported, identifyRequest.InternalRequest.Address.WholeAddressAsString));

                        TheResponse = ECMPIdentificationHelper.TimeoutResponse;
                    }

                }
                else
                {
                    // A check reply of any other type is logged, and the caller gets the helper's
                    // timeout reply in place of the identify reply.
                    Logger.Log(NLog.LogLevel.Error, SR.ECMPCanIdentifyResponseError);

                    TheResponse = ECMPIdentificationHelper.TimeoutResponse;
                }
            }

            // Replies that arrive after Stop are discarded.
            if (!this.IsActive)
            {
                return;
            }

            // Post is asynchronous, so this thread never waits for the caller's handler. Handlers
            // subscribed or removed before the post runs are seen as they are at invoke time.
            _context.Post(_ =>
            {
                this.Response?.Invoke(this, TheResponse.Response, TheResponse.Status);
            }, null);
        }

        public void HandleFileTransferProgressUpdate(string targetFileName, int fileSize, int bytesTransferred, byte[] latestBytesRead, TimeSpan elapsedTime)
        {
            if (!this.IsActive)
            {
                return;
            }

            // Progress updates are posted like replies. The event is checked on the context
            // thread, so unsubscribing in between is seen.
            _context.Post(_ =>
            {
                if (this.FileTransferProgressChanged != null)
                {
                    var eventArgs = new FileTransferProgressChangedEventArgs(targetFileName, fileSize, bytesTransferred, latestBytesRead, elapsedTime);
                    this.FileTransferProgressChanged(this, eventArgs);
                }
            }, null);
        }

        /// <summary>
        /// Dispose only releases the port; it is safe to call after Stop.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
