using System.Collections.Generic;
using System.Linq;
using NLog;

// ReSharper disable InconsistentNaming

namespace FenveZa.CommsServer
{

    /// <summary>
    /// Implementation of the <see cref="ICommsUser"/> interface for polled operation.
    /// </summary>
    ///
    /// <description>
    /// <para>
    /// Purpose: This implements a blocking comms user for quick responses assuming nothing else is.
    /// using the same port. You won't generally get to use this unless you specifically know you aren't
    /// going to have any conflicts (except maybe a Communications Master).
    ///
    /// Use polling or event driven message response handling only (the event is thread safe); do not mix
    /// polling and event driven methods within an application.
    ///
    /// ESSENTIAL: the derived class (user) must include a constructor that calls PortManager.Initialise
    /// </para>
    /// </description>
	public class PollingCommsUser : InterfaceMessageQueueResponseNotification, System.IDisposable, INonBlockingCommsUser, ICommsUser, IMessageTransceiveNotification
	{
        /// <summary>
        /// The status type returned from some pollable functions.
        /// </summary>
        public enum T_USER_STATUS
		{
			/// <summary>
			/// Each value carries an explicit number so callers can rely on a fixed mapping.
			/// </summary>
			OK = 0,
			/// <summary>A non-specific failure has occurred.
            /// Further information may be available but that will be vendor specific.</summary>
            FAILED = 1,
            /// <summary>The Go method couldn't register a port to use. Usually this indicates
            /// a problem with the communications driver, most likely that there are no free
            /// Com Ports.</summary>
			FAILED_TO_REGISTER = 2,
            /// <summary>No response was received in the time originally set when
            /// the Go method was called (or the communications driver defaults)</summary>
			TIMEOUT = 3,
		}

        /// <summary>
        /// One logger is shared by all instances of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Null whenever the user is not active. IsActive and TheProtocol both depend on this.
        /// </summary>
        private PortManager.Port mPort;
        /// <summary>
        /// The single most recent response. It is replaced on each delivery and cleared on each new
        /// submission.
        /// </summary>
        private MessageQueueResponse mResponse;

        /// <summary>
        /// Gets the current file transfer progress update or null if no transfer has taken place since the <see cref="Go"/> method or the
        /// last response delivery.
        /// </summary>
        public FileTransferProgressChangedEventArgs FileTransferProgress { get; private set; }

        ///<summary>
	    /// Indicates the maximum number of bytes that can be transmitted at once across the transport or whether the default max is to be used 
	    /// (eg for ethernet connections)
	    ///</summary>
	    int _maxTransmitBufferSize = ECMPTxRxLayer.MaxTransmitBuffer;

        /// <summary>
        /// Simple constructor.
        /// </summary>
        /// <remarks>You MUST ensure that every constructor of every class derived from this one calls
        /// <see cref="PortManager.Initialise"/> as PortManager is an internal class.</remarks>
		public PollingCommsUser()
		{
			// Creates the shared message window on first use only. Later calls return straight
			// away.
			PortManager.Initialise();
		}

		/// <summary>
		/// Drops this user's reference on the port. The port is only stopped once its reference
		/// count reaches zero.
		/// </summary>
		void ReleasePort()
		{
			if (mPort != null)
			{
                // Passes false, so the queue is stopped without waiting.
                PortManager.ReleasePort(mPort, false);
				// Cleared so that a second Stop or Dispose does not release the same port twice.
				mPort = null;
			}
		}

		/// <summary>
		/// Sets the global communications timeouts
		/// </summary>
		public static void SetTimeouts(Connection.CommunicationsTimeouts timeouts)
		{
			// These timeouts are global and affect every user, not only this instance.
			ECMPMessageRequestBase.SetTimeouts(timeouts);
		}

		/// <summary>
		/// Return the global communications timeouts
		/// </summary>
		public static Connection.CommunicationsTimeouts Timeouts()
		{
			return ECMPMessageRequestBase.Timeouts();
		}

	    public int MaxTransmitBufferSizeBytes
	    {
	        get
	        {
	            return _maxTransmitBufferSize;
	        }
            set
	        {
	            // Clamps the value into the lower and upper limits of the transport, so an
	            // out-of-range value is stored as the nearest limit.
	            _maxTransmitBufferSize = value < ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit ? ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit :
                    (value > ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit ? ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit : value);
	        }
	    }

	    /// <summary>
		/// Indicates the user is active against a port (ie Go has been called and Stop hasn't). 
		/// </summary>
		public bool IsActive
        {
            get
            {
                return (mPort != null);
            }
        }

		/// <summary>
		/// Starts the<see cref="PollingCommsUser"/> against a particular protocol.
		/// This MUST be matched with a call to <see cref="PollingCommsUser.Stop"/>.
		/// </summary>
		/// <param name="protocol">The protocol to use</param>
		/// <returns>
		/// <see cref="T_STATUS.OK"/> if successful, failure status otherwise (typically
		/// <see cref="T_STATUS.FAILED_TO_REGISTER"/>).
		/// </returns>
		public T_STATUS Go(Protocol protocol)
		{
			// Releases any current port first, so calling Go twice does not leak a reference.
			ReleasePort();
			T_STATUS Status;
			// Returns null when registration fails. The status explains the failure, and the user
			// is left inactive.
			mPort = PortManager.ForProtocol(protocol, out Status);
			return Status;
		}

		/// <summary>
		/// Returns the protocol in use.
		/// </summary>
		/// <value>The protocol in use.</value>
		public Protocol TheProtocol
		{
			get
			{
				// Returns null while the user is inactive.
				if (mPort != null)
					return (mPort.PortProtocol);
				return null;
			}
		}

		/// <summary>
		/// Stops communications through the <see cref="PollingCommsUser"/>.
		/// </summary>
		public void Stop()
		{
			ReleasePort();
		}

        /// <summary>
		/// Cancels an in-flight file transfer
        /// </summary>
        public void CancelTransfer()
        {
			// Does nothing while the user is inactive.
			if(this.mPort != null)
				this.mPort.Queue.CancelFileTransfer(this);
		}

	    /// <summary>
	    /// Every submission goes through here, so each new request clears the last response and the
	    /// file progress.
	    /// </summary>
	    private T_STATUS Transmit(MessageQueueRequest request)
	    {
	        // Note that previous responses are discarded before a new request can be submitted
	        mResponse = null;
	        FileTransferProgress = null;
	        // Reports an error rather than throwing when Go has not been called or has failed.
	        if (mPort == null)
	            return T_STATUS.FAILED_NOT_REGISTERED;
	        // The result arrives later through HandleMessageQueueResponse, not through the return
	        // value.
	        mPort.Queue.AddMessage(request);
	        return T_STATUS.OK;
	    }

	    /// <summary>
		/// Submit a compound request for transmission.
		/// </summary>
		/// <returns>StatusError if a previous request is still pending; usually indicates a program design fault.</returns>
		public T_STATUS Compound(Connection.CommsAddress address, ECMPCompoundRequest request)
		{
		    // Identify requests are first checked with CanIdentify. If a check is under way, the
		    // request is held back and OK is returned.
		    if (request.Requests.Any(r => r is ECMPIdentifyRequest))
            {
                var status = this.CanIdentify(address, request);
                // The real request is sent from HandleMessageQueueResponse once the check answers.
                if (status == IdentifiableStatus.AwaitResponse)
                    return T_STATUS.OK;
            }

		    return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit an identify message for transmission.
		/// </summary>
		public T_STATUS Identify(Connection.CommsAddress address, ECMPIdentifyRequest request)
		{
            // Same check as in Compound, but the whole request is an identify request.
            var status = this.CanIdentify(address, request);
            if (status == IdentifiableStatus.AwaitResponse)
                return T_STATUS.OK;

		    return Transmit(new MessageQueueRequest(address, request, this));
		}

        /// <summary>
        /// Submit a recorder setup message for transmission
        /// </summary>
		public T_STATUS RecorderSetup(Connection.CommsAddress address, ECMPRecorderSetupRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

        /// <summary>
        /// Submit a recorder read message for transmission
        /// </summary>
		public T_STATUS RecorderRead(Connection.CommsAddress address, ECMPRecorderReadRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

        /// <summary>
        /// Submit a request to get the capabilities of the recorder features for transmission.
        /// </summary>
		public T_STATUS RecorderCapabilities(Connection.CommsAddress address, ECMPRecorderCapabilitiesRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit an info request for transmission.
		/// </summary>
		public T_STATUS Info(Connection.CommsAddress address, ECMPInfoRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit an interrogate message for transmission.
		/// </summary>
		public T_STATUS Interrogate(Connection.CommsAddress address, ECMPInterrogateRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a reset message for transmission.
		/// </summary>
		public T_STATUS Reset(Connection.CommsAddress address, ECMPResetRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a test mode message for transmission.
		/// </summary>
		public T_STATUS TestMode(Connection.CommsAddress address, ECMPTestModeRequestBase request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		public T_STATUS TunnelFrame(Connection.CommsAddress address, TunnelFrameRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a read message for transmission
		/// </summary>
		public T_STATUS Read(Connection.CommsAddress address, ECMPReadRequest request)
		{
		    // Requests that mix addressing schemes are rejected before they reach the queue.
		    if (!request.IsSingleAddressingScheme())
		        return T_STATUS.FAILED_INVALID_REQUEST;

            return Transmit(new MessageQueueRequest(address, request, this));
		}

	    /// <summary>
	    /// Submit a read message for transmission with the specified parameter
	    /// </summary>
	    public T_STATUS Read(Connection.CommsAddress address, int menu, int parameter)
	    {
	        return Transmit(new MessageQueueRequest(address, new ECMPReadRequest(menu, parameter), this));
	    }

        /// <summary>
        /// Submit a read with type message for transmission
        /// </summary>
		public T_STATUS ReadWithType(Connection.CommsAddress address, ECMPReadWithTypeRequest request)
		{
		    if (!request.IsSingleAddressingScheme())
		        return T_STATUS.FAILED_INVALID_REQUEST;

            return Transmit(new MessageQueueRequest(address, request, this));
		}

	    /// <summary>
	    /// Submit a read with type message for transmission with the specified parameter
	    /// </summary>
	    public T_STATUS ReadWithType(Connection.CommsAddress address, int menu, int parameter)
	    {
	        return Transmit(new MessageQueueRequest(address, new ECMPReadWithTypeRequest(menu, parameter), this));
	    }

        /// <summary>
        /// Submit a write message for transmission.
        /// </summary>
		public T_STATUS Write(Connection.CommsAddress address, ECMPWriteRequest request)
		{
		    // Rejected requests leave the loop parameters untouched.
		    if (!request.IsSingleAddressingScheme())
                return T_STATUS.FAILED_INVALID_REQUEST;

		    T_STATUS status = Transmit(new MessageQueueRequest(address, request, this));
		    // Loop values for the written parameters are invalidated once the write is queued.
		    // Mid-transfer, when mPort is null, the loop is not touched.
		    if (mPort != null)
		        mPort.InvalidateLoopParameters(address, request.Parameters);
            return status;
		}

		/// <summary>
		/// Submit a write message for transmission for the specified parameter
        ///	</summary>
		public T_STATUS Write(Connection.CommsAddress address, int menu, int parameter, int value, int dpos)
		{
		    // Goes through the full Write overload, so the same scheme check and loop invalidation
		    // apply.
		    return Write(address, new ECMPWriteRequest(menu, parameter, value, dpos));
		}

		/// <summary>
		/// Submit an object info message for transmission.
		/// </summary>
		public T_STATUS ObjectInfo(Connection.CommsAddress address, ECMPObjectInfoRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a get next objects message for transmission.
		/// </summary>
		public T_STATUS GetNextObjects(Connection.CommsAddress address, ECMPGetNextObjectsRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file erase for transmission.
		/// </summary>
		public T_STATUS FileDelete(Connection.CommsAddress address, FileDeleteMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a folder create for transmission.
		/// </summary>
		public T_STATUS FolderCreate(Connection.CommsAddress address, FolderCreateMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file read bytes for transmission.
		/// </summary>
		public T_STATUS FileReadBytes(Connection.CommsAddress address, FileReadBytesMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file read to disk for transmission.
		/// </summary>
		public T_STATUS FileReadDisk(Connection.CommsAddress address, FileReadDiskMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file write bytes for transmission.
		/// </summary>
		public T_STATUS FileWriteBytes(Connection.CommsAddress address, FileWriteBytesMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file write from disk for transmission.
		/// </summary>
		public T_STATUS FileWriteDisk(Connection.CommsAddress address, FileWriteDiskMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file is write only for transmission.
        /// </summary>
		public T_STATUS FileIsWriteOnly(Connection.CommsAddress address, FileIsWriteOnlyCheckMessageRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file list for transmission.
		/// </summary>
		public T_STATUS FileList(Connection.CommsAddress address, FileListRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a file exists for transmission.
        /// </summary>
		public T_STATUS FileExists(Connection.CommsAddress address, FileExistsRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		public T_STATUS FileInfo(Connection.CommsAddress address, FileInfoRequest request)
		{
			return (Transmit(new MessageQueueRequest(address, request, this)));
		}

		/// <summary>
		/// Submit a get sync info request for transmission
		/// </summary>
		public T_STATUS GetSyncInfo(Connection.CommsAddress address, ECMPSyncInfoRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Submit a cyclic link transmission, usually sent when regenerative drives are connected to a dongle
		/// </summary>
		public T_STATUS CyclicLink(Connection.CommsAddress address, ECMPCyclicLinkRequestBase request)
		{
		    // Selects the legacy command. CyclicLink2 below uses the same request type with the
		    // newer command.
		    request.UseLegacyCommand = true;
            return Transmit(new MessageQueueRequest(address, request, this));
		}

        /// <summary>
        /// Submit a cyclic link2 transmission, usually sent when regenerative drives are connected to a dongle
        /// </summary>
        public T_STATUS CyclicLink2(Connection.CommsAddress address, ECMPCyclicLinkRequestBase request)
        {
            request.UseLegacyCommand = false;
            return Transmit(new MessageQueueRequest(address, request, this));
        }

        /// <summary>
		/// Get diagnostics for transmission
		/// </summary>
		public T_STATUS GetDiagnostics(Connection.CommsAddress address, ECMPDiagnosticRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Get program status for transmission 
		/// </summary>
		public T_STATUS GetProgramStatus(Connection.CommsAddress address, ECMPProgramStatusRequest request)
		{
		    return Transmit(new MessageQueueRequest(address, request, this));
		}

		/// <summary>
		/// Set program stop/run control for transmission 
		/// </summary>
		public T_STATUS SetProgramControl(Connection.CommsAddress address, ECMPProgramControlRequest request)
		{
            return Transmit(new MessageQueueRequest(address, request, this));
		}

   		/// <summary>
		/// Determine if there is a response to a request sent with the port and return the response if present.
		/// </summary>
		/// <param name="Response">The message sent in response to the previously submitted message</param>
		/// <param name="Status">Transmission status as for the message method that started the dialogue</param>
		/// <returns>
		/// True if the response and status are valid and the caller may continue to handle them.
		/// False if no response is available - poll again.
		/// </returns>
		public bool ResponseWaiting(out object Response, out T_RESPONSE_STATUS Status)
		{
			// False means there is nothing to read yet. The status set here has no meaning, and
			// callers should poll again.
			if (mResponse == null)
			{
				Response = null;
				Status = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
				return (false);
			}

			// The response is not cleared here, so repeated polls return the same result until the
			// next submission.
			Response = mResponse.Response;
			Status = mResponse.Status;
			return (true);
		}

        /// <summary>
        /// Implementation of <see cref="InterfaceMessageQueueResponseNotification"/> interface.
        /// </summary>
        public void HandleMessageQueueResponse(MessageQueueRequest TheRequest, MessageQueueResponse TheResponse)
        {
            // A can-identify read is an internal step that the caller never sees.
            var canIdRequest = TheRequest.Request as ECMPCanIdentifyReadRequest;

            // this is the response for a can-identify check - deal with it and return
            if (canIdRequest != null)
            {
                var readResponse = TheResponse.Response as ECMPReadResponse;
                if (readResponse != null)
                {
                    var identifiableResponse = new FenveZa.CommsServer.Internal.CanIdentifyResponse(readResponse);

                    // When the check passes, the held-back request is sent now. mResponse stays
                    // null, so polling keeps waiting.
                    if (identifiableResponse.CanIdentify)
                    {
                        // the address supports this mode, so issue the original request, and wait for the response
                        Transmit(new MessageQueueRequest(canIdRequest.InternalRequest.Address, canIdRequest.InternalRequest.Request, this));
                        return;
                    }
                    Logger.Log(LogLevel.Info, string.Format(SR.ECMPIdentifyNotSupported, canIdRequest.InternalRequest.Address.WholeAddressAsString));
                    // An unsupported address is reported to the caller as a timeout.
                    TheResponse = ECMPIdentificationHelper.TimeoutResponse;
                }
                else
                {
                    Logger.Log(LogLevel.Error, SR.ECMPCanIdentifyResponseError);
                    // A reply that is not a read response becomes an unexpected-response failure,
                    // with no response object.
                    TheResponse = new MessageQueueResponse { Response = null, Status = T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE };
                }
            }

            // Delivery replaces any earlier response. Only the latest one can be polled.
            mResponse = TheResponse;
        }

        /// <summary>
        /// Implementation of <see cref="InterfaceMessageQueueResponseNotification"/> interface.
        /// </summary>
        public void HandleFileTransferProgressUpdate(string targetFileName, int fileSize, int bytesTransferred, byte[] latestBytesRead, System.TimeSpan elapsedTime)
        {
            // Only the latest progress update is kept.
            FileTransferProgress = new FileTransferProgressChangedEventArgs(targetFileName, fileSize, bytesTransferred, latestBytesRead, elapsedTime);
        }

        /// <summary>
        /// Gets or sets a flag that controls raising MessageTransmit and MessageReceived events
        /// </summary>
        /// <remarks>
        /// This also (obviously) requires delegates to be assigned to the MessageTransmit and MessageReceived handlers.
        /// </remarks>
        public bool NotifyOnTransmitAndReceive { get; set; }

        /// <summary>
        /// Occurs when a message is about to be transmitted.
        /// This will only happen if <see cref="NotifyOnTransmitAndReceive"/> is true.
        /// </summary>
        public event System.EventHandler<MessageTransmissionEventArgs> MessageTransmit = null;

        /// <summary>
        /// Occurs when a message has been received.
        /// This will only happen if <see cref="NotifyOnTransmitAndReceive"/> is true.
        /// </summary>
        public event System.EventHandler<MessageReceivedEventArgs> MessageReceived = null;

        /// <summary>
        /// Internal transmit notification method.
        /// </summary>
        public void OnMessageTransmit(MessageTransmissionEventArgs args)
        {
            // Events fire only while the user is active and notifications are enabled.
            if (IsActive && NotifyOnTransmitAndReceive && MessageTransmit != null)
                MessageTransmit(this, args);
        }

        /// <summary>
        /// Internal receive notification method.
        /// </summary>
        public void OnMessageReceive(MessageReceivedEventArgs args)
        {
            if (IsActive && NotifyOnTransmitAndReceive && MessageReceived != null)
                MessageReceived(this, args);
        }

        #region dispose

        /// <summary>
        /// Stops communications, releasing the port in use
        /// </summary>
        public void Dispose()
        {
            // Dispose is the same as Stop, so it can be called after Stop.
            this.Stop();
        }

        #endregion dispose
    }
}
// ReSharper restore InconsistentNaming
