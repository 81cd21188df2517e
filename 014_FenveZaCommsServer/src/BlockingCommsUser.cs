/*
 * Turns the queued, asynchronous port messaging into blocking request/response calls. Go obtains a
 * port from PortManager for a protocol. Each request method validates or builds an ECMP request
 * and queues it through Transmit, naming this object as the callback target. It then blocks in
 * WaitForResponse until HandleMessageQueueResponse stores the reply and releases the semaphore,
 * and checks the reply against the expected response type to choose a status. The mResponse and
 * FileTransferProgress fields hold only the latest request's state, and Transmit clears them each
 * time. Stop or Dispose releases the port, after which requests return FAILED_TO_TRANSMIT.
 */
using FenteVio;
using FenveZa.Connection;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FenveZa.CommsServer
{
    public class BlockingCommsUser : InterfaceMessageQueueResponseNotification, IDisposable, IBlockingCommsUser
    {
        /// <summary>
        /// Port held since Go; null before Go or after Stop or Dispose. IsActive, TheProtocol,
        /// Transmit and Write all test it.
        /// </summary>
        PortManager.Port mPort;
        /// <summary>
        /// Latest reply delivered by the queue callback. Transmit clears it before each request so
        /// WaitForResponse cannot read a reply left over from an earlier call.
        /// </summary>
        MessageQueueResponse mResponse;

        public FileTransferProgressChangedEventArgs FileTransferProgress { get; private set; }

        /// <summary>
        /// Hands the port back to PortManager, passing wait through, and clears mPort. Because of
        /// the null check, repeated Stop or Dispose calls do nothing.
        /// </summary>
        void ReleasePort (bool wait)
        {
            if (mPort != null)
            {
                PortManager.ReleasePort (mPort, wait);
                mPort = null;
            }
        }

        private static readonly Logger Logger =
            LogManager.GetCurrentClassLogger ();

        /// <summary>
        /// Released by HandleMessageQueueResponse and waited on by WaitForResponse; this pairing is
        /// what makes each queued request a blocking call.
        /// </summary>
        private readonly SimpleSemaphore mSemaphore = new SimpleSemaphore ();

        /// <summary>
        /// Guards the writes of mResponse and FileTransferProgress made from the queue's callbacks.
        /// </summary>
        private readonly object _syncObject = new object ();

        /// <summary>
        /// The starting value is taken as is, without the clamping the setter applies.
        /// </summary>
        private int _maxTransmitBufferSize = ECMPTxRxLayer.MaxTransmitBuffer;

        /// <summary>
        /// PortManager.Initialise runs for every new instance, before any Go can ask it for a port.
        /// </summary>
        public BlockingCommsUser () => PortManager.Initialise ();

        public enum T_USER_STATUS
        {
            OK,
            FAILED,
            FAILED_TO_REGISTER,
            TIMEOUT
        }

        /// <summary>
        /// Forwards to a static on ECMPMessageRequestBase, so the timeouts are not kept per
        /// instance.
        /// </summary>
        public static void SetTimeouts (CommunicationsTimeouts timeouts) => ECMPMessageRequestBase.SetTimeouts (timeouts);
        public static CommunicationsTimeouts Timeouts () => ECMPMessageRequestBase.Timeouts ();

        /// <summary>
        /// Gets or sets the maximum size, in bytes, of the transmit buffers.
        /// Will be set to <see cref="ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit"/> if lower, and
        /// <see cref="ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit"/> if higher.
        /// Taking effect at Go per <see cref="Protocol"/> and Stop per all port protocols (<see cref="ProtocolManager"/>), and therefore Dispose.
        /// </summary>
        public int MaxTransmitBufferSizeBytes { get => _maxTransmitBufferSize; set => _maxTransmitBufferSize = value < ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit ? ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit : value > ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit ? ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit : value; }

        /// <summary> Indicates if this instance has been Go-ed using a protocol from <see cref="Go(Protocol)"/> or not. </summary>
        public bool IsActive => mPort != null;

        /// <summary>
        /// Releases any port from an earlier Go, without waiting, before asking PortManager for one
        /// matching the protocol. The status from PortManager is returned unchanged.
        /// </summary>
        public T_STATUS Go (Protocol protocol)
        {       
            ReleasePort (false);
            mPort = PortManager.ForProtocol (protocol, out T_STATUS status);
            return status;
        }

        /// <summary>
        /// Gets the protocol passed into <see cref="Go(Protocol)"/>, or <c>null</c> if not Go-ed yet.
        /// </summary>
        public Protocol TheProtocol
        {
            get
            {
                if (mPort != null)
                    return mPort.PortProtocol;
                else
                    return null;
            }
        }

        public void Stop () => ReleasePort (false);

        /// <summary>
        /// For internal use only
        /// </summary>
        /// <param name="wait"></param>
        internal void Stop (bool wait) => ReleasePort (wait);

        /// <summary>
        /// Resets the reply and progress state, then queues the request. With no port it returns
        /// FAILED_NOT_REGISTERED and queues nothing. OK means only that the request was queued, not
        /// that it was answered.
        /// </summary>
        T_STATUS Transmit (MessageQueueRequest Request)
        {
            mResponse = null;

            FileTransferProgress = null;

            if (mPort == null)
            {
                return T_STATUS.FAILED_NOT_REGISTERED;
            }

            mPort.Queue.AddMessage (Request);

            return T_STATUS.OK;
        }

        public T_RESPONSE_STATUS Compound (CommsAddress address, ECMPCompoundRequest request, out ECMPCompoundResponse response)
        {
            // The identify check runs only when at least one sub-request is an
            // ECMPIdentifyRequest. A NonIdentifiable result sends nothing, logs at Info and
            // reports RESPONSE_TIMED_OUT, as if the device had not answered.
            if (request.Requests.Any (r => r is ECMPIdentifyRequest) && this.CanIdentify (address, request) == IdentifiableStatus.NonIdentifiable)
            {
                response = null;
                Logger.Log (LogLevel.Info, string.Format (SR.ECMPIdentifyNotSupported, address.WholeAddressAsString));
                return T_RESPONSE_STATUS.RESPONSE_TIMED_OUT;
            }

            return TransmitAndGetResponse (address, request, out response);
        }

        public T_RESPONSE_STATUS Identify (CommsAddress address, ECMPIdentifyRequest request, out ECMPIdentifyResponse response)
        {
            // Same rule as Compound: a device CanIdentify reports as NonIdentifiable is never sent
            // the request, and the caller sees RESPONSE_TIMED_OUT with a null response.
            if (this.CanIdentify (address, request) == IdentifiableStatus.NonIdentifiable)
            {
                response = null;
                Logger.Log (LogLevel.Info, string.Format (SR.ECMPIdentifyNotSupported, address.WholeAddressAsString));
                return T_RESPONSE_STATUS.RESPONSE_TIMED_OUT;
            }

            return TransmitAndGetResponse (address, request, out response);
        }

        public T_RESPONSE_STATUS RecorderSetup (CommsAddress address, ECMPRecorderSetupRequest request, out ECMPRecorderSetupResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS RecorderRead (CommsAddress address, ECMPRecorderReadRequest request, out ECMPRecorderReadResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS RecorderCapabilities (CommsAddress address, ECMPRecorderCapabilitiesRequest request, out ECMPRecorderCapabilitiesResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS Info (CommsAddress address, ECMPInfoRequest request, out ECMPInfoResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS Interrogate (CommsAddress address, ECMPInterrogateRequest request, out ECMPInterrogateResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS Reset (CommsAddress address, ECMPResetRequest request, out ECMPResetResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS TestMode (CommsAddress address, ECMPTestModeRequestBase request, out ECMPTestModeResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS TunnelFrame (CommsAddress address, TunnelFrameRequest request, out TunnelFrameResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS Read (CommsAddress address, ECMPReadRequest request, out ECMPReadResponse response)
        {
            // Requests failing IsSingleAddressingScheme are rejected with FAILED_INVALID_REQUEST
            // before anything is queued.
            if (!request.IsSingleAddressingScheme ())
            {
                response = null;

                return T_RESPONSE_STATUS.FAILED_INVALID_REQUEST;
            }

            return TransmitAndGetResponse (address, request, out response);
        }

        /// <summary>
        /// Goes straight to TransmitAndGetResponse, so this overload skips the addressing-scheme
        /// check.
        /// </summary>
        public T_RESPONSE_STATUS Read (CommsAddress address, int menu, int parameter, out ECMPReadResponse response) => TransmitAndGetResponse (address, new ECMPReadRequest (menu, parameter), out response);

        public T_RESPONSE_STATUS ReadWithType (CommsAddress address, ECMPReadWithTypeRequest request, out ECMPReadWithTypeResponse response)
        {
            if (!request.IsSingleAddressingScheme ())
            {
                response = null;

                return T_RESPONSE_STATUS.FAILED_INVALID_REQUEST;
            }

            return TransmitAndGetResponse (address, request, out response);
        }

        public T_RESPONSE_STATUS ReadWithType (CommsAddress address, int menu, int parameter, out ECMPReadWithTypeResponse response) =>
            TransmitAndGetResponse (address, new ECMPReadWithTypeRequest (menu, parameter), out response);

        public T_RESPONSE_STATUS Write (CommsAddress address, ECMPWriteRequest request, out ECMPWriteResponse response)
        {
            if (!request.IsSingleAddressingScheme ())
            {
                response = null;

                return T_RESPONSE_STATUS.FAILED_INVALID_REQUEST;
            }

            var status = TransmitAndGetResponse (address, request, out response);

            // Loop parameters for the written address are invalidated whatever status the write
            // returned, provided a port is still held.
            if (mPort != null)
            {
                mPort.InvalidateLoopParameters (address, request.Parameters);
            }

            return status;
        }

        /// <summary>
        /// Routes through the checked Write so that validation and loop-parameter invalidation both
        /// apply.
        /// </summary>
        public T_RESPONSE_STATUS Write (CommsAddress address, int menu, int parameter, int value, int dpos, out ECMPWriteResponse response) => Write (address, new ECMPWriteRequest (menu, parameter, value, dpos), out response);

        public T_RESPONSE_STATUS ObjectInfo (CommsAddress address, ECMPObjectInfoRequest request, out ECMPObjectInfoResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS GetNextObjects (CommsAddress address, ECMPGetNextObjectsRequest request, out ECMPGetNextObjectsResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileDelete (CommsAddress address, FileDeleteMessageRequest request, out FileDeleteMessageResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileReadBytes (CommsAddress address, FileReadBytesMessageRequest request, out FileReadBytesMessageResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileReadDisk (CommsAddress address, FileReadDiskMessageRequest request, out FileReadDiskMessageResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileIsWriteOnly (CommsAddress address, FileIsWriteOnlyCheckMessageRequest request, out FileIsWriteOnlyCheckMessageResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileWriteBytes (CommsAddress address, FileWriteBytesMessageRequest request, out FileWriteBytesMessageResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileWriteDisk (CommsAddress address, FileWriteDiskMessageRequest request, out FileWriteDiskMessageResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileList (CommsAddress address, FileListRequest request, out FileListResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileExists (CommsAddress address, FileExistsRequest request, out FileExistsResponse response) => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS FileInfo (CommsAddress address, FileInfoRequest request, out FileInfoResponse response)  => TransmitAndGetResponse (address, request, out response);

        public T_RESPONSE_STATUS GetSyncInfo(CommsAddress address, ECMPSyncInfoRequest request, out ECMPSyncInfoResponse response) => TransmitAndGetResponse(address, request, out response);

        public T_RESPONSE_STATUS CyclicLink(CommsAddress address, ECMPCyclicLinkRequestBase request, out ECMPCyclicLinkResponse response)
        {
            // Sets the flag on the caller's request object, so it stays set after the call;
            // CyclicLink2 clears it on the same object.
            request.UseLegacyCommand = true;
            return TransmitAndGetResponse(address, request, out response);
        }

        public T_RESPONSE_STATUS CyclicLink2(CommsAddress address, ECMPCyclicLinkRequestBase request, out ECMPCyclicLinkResponse response)
        {
            request.UseLegacyCommand = false;
            return TransmitAndGetResponse(address, request, out response);
        }

        public T_RESPONSE_STATUS GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request, out ECMPDiagnosticResponse response) => TransmitAndGetResponse(address, request, out response);
        public T_RESPONSE_STATUS GetProgramStatus(CommsAddress address, ECMPProgramStatusRequest request, out ECMPProgramStatusResponse response) => TransmitAndGetResponse(address, request, out response);
        public T_RESPONSE_STATUS SetProgramControl(CommsAddress address, ECMPProgramControlRequest request, out ECMPProgramControlResponse response) => TransmitAndGetResponse(address, request, out response);

        /// <summary>
        /// Shared path for every request method. It queues the request, waits for the reply and
        /// maps the reply's type to a status.
        /// </summary>
        private T_RESPONSE_STATUS TransmitAndGetResponse<TRequest, TResponse> (CommsAddress address, TRequest request, out TResponse response) where TRequest : ECMPUserRequest where TResponse : ECMPUserResponse
        {
            response = default (TResponse);
            // Stays FAILED_TO_TRANSMIT when queuing fails, for example when no port is held.
            var status = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;
            if (Transmit (new MessageQueueRequest (address, request, this, null)) == T_STATUS.OK)
            {
                WaitForResponse (out var o, out status);
                // When no reply object arrives, the status is left as WaitForResponse reported it.
                if (o != null)
                {
                    // An exact type match fills response. An ECMPErrorResponse becomes
                    // FAILED_FILE_ERROR_RESPONSE and any other type becomes
                    // FAILED_UNEXPECTED_RESPONSE; in both cases response stays null.
                    if (o is TResponse)
                    {
                        response = o as TResponse;
                    }
                    else if (o is ECMPErrorResponse)
                    {
                        status = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
                    }
                    else
                    {
                        status = T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE;
                    }
                }
            }
            return status;
        }

        void WaitForResponse (out object Response, out T_RESPONSE_STATUS Status)
        {
            // Blocks on the semaphore released by HandleMessageQueueResponse, then reads the
            // stored reply. If nothing was stored, the result is a null reply with
            // FAILED_FILE_ERROR_RESPONSE.
            mSemaphore.Wait (0);
            if (mResponse == null)
            {
                Response = null;
                Status = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
            }
            else
            {
                Response = mResponse.Response;
                Status = mResponse.Status;
            }
        }

        /// <summary>
        /// Called by the port queue when a reply arrives. The reply is stored before the semaphore
        /// is released, so the woken waiter finds it in mResponse.
        /// </summary>
        public void HandleMessageQueueResponse (MessageQueueRequest TheRequest, MessageQueueResponse TheResponse)
        {
            lock (_syncObject)
            {
                mResponse = TheResponse;
            }
            try
            {
                // Any exception from Release is swallowed so the callback never throws back into
                // the queue.
                mSemaphore.Release();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Each update replaces the previous snapshot, so readers see only the latest progress
        /// until the next Transmit resets it to null.
        /// </summary>
        public void HandleFileTransferProgressUpdate (string targetFileName, int fileSize, int bytesTransferred, byte[] latestBytesRead, TimeSpan elapsedTime)
        {
            lock (_syncObject)
            {
                FileTransferProgress = new FileTransferProgressChangedEventArgs (targetFileName, fileSize, bytesTransferred, latestBytesRead, elapsedTime);
            }
        }

        /// <summary>
        /// Releases the port without waiting, the same as Stop.
        /// </summary>
        public void Dispose () => Stop ();

        /// <summary>
        /// Defaults to false, so the transmit and receive events stay silent until it is set.
        /// </summary>
        public bool NotifyOnTransmitAndReceive { get; set; }

        public event EventHandler<MessageTransmissionEventArgs> MessageTransmit;
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void OnMessageTransmit (MessageTransmissionEventArgs args)
        {
            // Raised only while a port is held and notification is enabled; with no subscribers
            // the null-conditional call does nothing.
            if (IsActive && NotifyOnTransmitAndReceive)
            {
                MessageTransmit?.Invoke (this, args);
            }
        }

        public void OnMessageReceive (MessageReceivedEventArgs args)
        {
            // Same gating as OnMessageTransmit: raised only while IsActive and
            // NotifyOnTransmitAndReceive are both true.
            if (IsActive && NotifyOnTransmitAndReceive)
            {
                MessageReceived?.Invoke (this, args);
            }
        }
    }
}
