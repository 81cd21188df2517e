/*
 * Runs a queue of requests on a background worker, one request at a time, against a
 * transmit/receive engine for a chosen transport. A start or stop message creates or tears down
 * the engine. File transfers, directory listing, tunnelled frames and batches are carried out here
 * as series of request/response exchanges. Any other request becomes a single protocol message.
 * Each exchange transmits through the engine and then blocks on a shared PortServerCommand, which
 * the engine's response and failure handlers fill. The request being processed sits in a field
 * that cancellation, progress reporting and buffer sizing all read, and each result goes back
 * through that request's notification interface.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using FenveZa.Connection;
using System.IO;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Each instance owns one worker and holds at most one engine at a time in mEngine.
    /// </summary>
    internal sealed class MessageQueue
    {
        /// <summary>
        /// Signature matches SendFileTransferProgressChangedNotification, which WriteFileBytes
        /// binds as the default when its caller passes null for this callback.
        /// </summary>
        internal delegate void SendFileTransferProgressChangedNotificationDelegate(ECMPUserRequest request, int fileSize, int bytesTransferred, byte[] latestBytesRead, TimeSpan elapsedTime);

        /// <summary>
        /// Static, so every queue shares one window. The worker calls SetEngine on it for each
        /// StartMessage and RemoveEngine for a StopMessage, so it has to be set before Go is
        /// called.
        /// </summary>
        private static FormCommsHandler mWindow = null;
        /// <summary>
        /// FIFO store of pending requests. Every access (add, clear, find, dequeue, stop) locks on
        /// this list, because the worker thread dequeues while other threads enqueue.
        /// </summary>
        private readonly List<MessageQueueRequest> mMessages = new List<MessageQueueRequest>();
        /// <summary>
        /// Runs mWorker_DoWork, which loops until it processes a StopMessage.
        /// </summary>
        private readonly BackgroundWorker mWorker = null;
        /// <summary>
        /// Hand-off point between the engine's event handlers, which call SetCommand, and the
        /// worker, which blocks in GetCommand after each transmit. Stop releases it so a pending
        /// wait returns.
        /// </summary>
        private readonly PortServerCommand mPortCommand = new PortServerCommand();
        /// <summary>
        /// Released once per AddMessage and by Stop, so the worker wakes to drain the list.
        /// </summary>
        private readonly SimpleSemaphore mQSemaphore = new SimpleSemaphore();

        #region declarations
        /// <summary>
        /// Static accessor for the shared window; setting it affects every queue instance.
        /// </summary>
        public static FormCommsHandler FormHandler
        {
            get => mWindow;
            set => mWindow = value;
        }

        private int mHandle = 0;
        /// <summary>
        /// Created by the worker for each StartMessage. Transmits, Bluetooth buffer lookups and the
        /// stop path all read it.
        /// </summary>
        private ECMPTxRxLayer mEngine = null;
        private int mLastTxDelay = -1;
        private System.Diagnostics.Stopwatch mStopWatch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Set only by the worker from GetMessage and left null once the queue is empty.
        /// TransmitAndGetResponse reads its notification interface,
        /// GetMaxTransmitBufferSizeForCurrentRequest reads its user limit, and CancelFileTransfer
        /// and progress reporting read it from outside the request's own code path.
        /// </summary>
        private MessageQueueRequest _currentRequest = null;
        /// <summary>
        /// Set by CancelFileTransfer and reset to false at the start of each ReadFileBytes and
        /// WriteFileBytes call. It is checked before every chunk, so a cancel takes effect between
        /// exchanges, never during one.
        /// </summary>
        private bool _cancelTransfer = false;

        /// <summary>
        /// These four static settings are filled by GetSettings and shared by all queues. Each
        /// constructor call reloads them.
        /// </summary>
        private static int _defaultFileReadRequestedBytes = 0;
        private static bool _enableAdaptiveFileReadWriteBufferLength = false;
        private static bool _enableAdaptiveMaxResponseSize = false;
        private static int _maxTransmitBufferSizeBytes = 0;
        #endregion

        #region constructors
        /// <summary>
        /// The worker starts before GetSettings runs. Because the settings are static, constructing
        /// another queue also refreshes them for existing queues.
        /// </summary>
        public MessageQueue()
        {
            this.mWorker = new BackgroundWorker();
            this.mWorker.DoWork += new DoWorkEventHandler(this.mWorker_DoWork);

            mWorker.RunWorkerAsync();

            GetSettings();
        }
        #endregion

        #region Methods and Functions

        /// <summary>
        /// Reads the file transfer tuning values and clamps them. A configured read size below 16
        /// becomes 16; for example, 8 becomes 16. Adaptive read/write length is on unless the
        /// Disable setting is present. Adaptive response sizing is off unless the Enable setting is
        /// present. The transmit cap defaults to the engine's upper limit and is raised to its
        /// lower limit if configured below it.
        /// </summary>
        internal static void GetSettings()
        {
            _defaultFileReadRequestedBytes = Settings.GeneralSettings.GetValue("DefaultFileReadRequestedBytes", ECMPTxRxLayer.MaxTransmitBuffer);
            if (_defaultFileReadRequestedBytes < 16)
            {
                _defaultFileReadRequestedBytes = 16;
            }

            _enableAdaptiveFileReadWriteBufferLength = !Settings.GeneralSettings.IsSet("DisableAdaptiveFileReadWriteBufferLength");
            _enableAdaptiveMaxResponseSize = Settings.GeneralSettings.IsSet("EnableAdaptiveResponseBufferLength");
            _maxTransmitBufferSizeBytes = Settings.GeneralSettings.GetValue("MaxTransmitBufferSize", ECMPTxRxLayer.MaxTransmitBufferSizeUpperLimit);
            if (_maxTransmitBufferSizeBytes < ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit)
            {
                _maxTransmitBufferSizeBytes = ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit;
            }
        }

        /// <summary>
        /// Chunk size for file reads. ConstructMessage also uses it to cap a caller's
        /// ECMPFileReadRequest.
        /// </summary>
        internal static int DefaultFileReadRequestedBytes
        {
            get
            {
                return _defaultFileReadRequestedBytes;
            }
        }

        /// <summary>
        /// Copies up to Length bytes starting at From and advances From past them, so repeated
        /// calls walk through Data. It returns null once From has reached the end, and callers use
        /// that null to end their loops. Example: Data length 10, From 8, Length 4: Length is
        /// trimmed to 2, two bytes are returned and From becomes 10, so the next call returns null.
        /// With empty Data the first call already returns null.
        /// </summary>
        private static byte[] BytesFrom(byte[] Data, ref int From, int Length)
        {
            byte[] lDataBuffer = null;

            if (From < Data.Length)
            {
                if ((From + Length) > Data.Length)
                {
                    Length = (Data.Length - From);
                }

                lDataBuffer = new byte[Length];
                for (int i = 0; i < Length; i++)
                {
                    lDataBuffer[i] = Data[From];

                    From++;
                }
            }

            return lDataBuffer;
        }

        /// <summary>
        /// Opens a file on the target and reports the outcome in two layers. If the exchange itself
        /// fails, responseStatus is the transport status and fileStatus stays FAIL_UNINITIALIZED.
        /// If the target refuses, responseStatus becomes FAILED_FILE_NOT_OPENED and fileStatus
        /// carries the target's reason. FileExists and FileIsWriteOnly depend on this pairing.
        /// fileHandle is valid only when true is returned.
        /// </summary>
        private bool OpenFile(CommsAddress address, T_FILE_MODE mode, string filename, out T_RESPONSE_STATUS responseStatus, out T_FILE_STATUS fileStatus, out int fileHandle)
        {
            fileStatus = T_FILE_STATUS.FAIL_UNINITIALIZED;
            fileHandle = -1;

            ECMPFileOpenMessageRequest openFile;
            // READ, CREATE and INFO use dedicated factory methods. Any other mode, such as
            // CREATE_DIRECTORY from FolderCreate, is passed to the general constructor.
            switch (mode)
            {
                case T_FILE_MODE.READ:
                    openFile = new ECMPFileOpenMessageRequest() { Request = ECMPFileOpenRequest.CreateFileReadMessage(filename) };
                    break;
                case T_FILE_MODE.CREATE:
                    openFile = new ECMPFileOpenMessageRequest() { Request = ECMPFileOpenRequest.CreateFileWriteMessage(filename) };
                    break;
                case T_FILE_MODE.INFO:
                    openFile = new ECMPFileOpenMessageRequest() { Request = ECMPFileOpenRequest.CreateFileInfoMessage(filename) };
                    break;
                default:
                    openFile = new ECMPFileOpenMessageRequest() { Request = new ECMPFileOpenRequest(mode, filename) };
                    break;
            }

            ECMPFileOpenMessageResponse fileOpenResponse;
            responseStatus = TransmitAndGetResponse(address, openFile, out fileOpenResponse);

            // Also treats a missing inner response as failure. In that case fileStatus stays
            // FAIL_UNINITIALIZED even though the transport status may be OK.
            if ((responseStatus != T_RESPONSE_STATUS.OK)
                || (fileOpenResponse == null)
                || (fileOpenResponse.Response == null))
            {
                return false;
            }

            fileStatus = fileOpenResponse.Response.Status;

            // The target's OK flag decides success. Only then is the returned handle copied out.
            if (!fileOpenResponse.Response.OK)
            {
                responseStatus = T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED;
            }
            else
            {
                fileHandle = fileOpenResponse.Response.FileHandle;
            }

            return fileOpenResponse.Response.OK;
        }

        /// <summary>
        /// Closes without asking the target to verify anything, sending zero for both length and
        /// CRC. A close the target rejects with FAIL_CRC or FAIL_LENGTH still counts as success
        /// here, because those statuses follow from the zeros.
        /// </summary>
        private bool CloseFile(CommsAddress address, int fileHandle)
        {
            T_RESPONSE_STATUS ignored;
            T_FILE_STATUS ignored2;
            return this.CloseFile(address, fileHandle, 0, 0, out ignored, out ignored2)
                || ((ignored == T_RESPONSE_STATUS.OK) && ((ignored2 == T_FILE_STATUS.FAIL_CRC) || (ignored2 == T_FILE_STATUS.FAIL_LENGTH)));
        }

        /// <summary>
        /// Closes the handle and passes the total length and CRC, so the target can check the whole
        /// transfer. A transport failure gives false, with fileStatus FAIL_TIMEOUT for a timeout
        /// and FAIL_INVALID_STATE otherwise. Otherwise the target's status and OK flag are
        /// returned.
        /// </summary>
        private bool CloseFile(CommsAddress address, int fileHandle, int len, uint crc, out T_RESPONSE_STATUS status, out T_FILE_STATUS fileStatus)
        {
            fileStatus = T_FILE_STATUS.FAIL_INVALID_STATE;

            ECMPFileCloseMessageRequest closeMsg = new ECMPFileCloseMessageRequest() { Request = ECMPFileCloseRequest.CreateFileClose(fileHandle, len, crc) };

            //Transmit now!
            ECMPFileCloseMessageResponse closeMsgResponse;
            // TransmitAndGetResponse returns OK only with a non-null response of the requested
            // type, so the dereference below is reached only when one exists.
            status = TransmitAndGetResponse(address, closeMsg, out closeMsgResponse);
            if (status != T_RESPONSE_STATUS.OK)
            {
                if (status == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT)
                {
                    fileStatus = T_FILE_STATUS.FAIL_TIMEOUT;
                }
                return false;
            }

            fileStatus = closeMsgResponse.Response.Status;
            return closeMsgResponse.Response.OK;
        }

        /// <summary>
        /// Probes a file by opening it for read. A successful open is closed again and reported
        /// with the target's status. A refusal of FAIL_WRITE_ONLY or FAIL_FILE_NOT_FOUND is turned
        /// into an OK return, so the caller reads the answer from response.FileStatus. Other
        /// refusals keep FAILED_FILE_NOT_OPENED, and transport failures pass through with
        /// FileStatus FAIL_UNINITIALIZED.
        /// </summary>
        private T_RESPONSE_STATUS FileIsWriteOnly(CommsAddress address, FileIsWriteOnlyCheckMessageRequest request, out FileIsWriteOnlyCheckMessageResponse response)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Placeholder status; the probe result always overwrites it before returning.
            response = new FileIsWriteOnlyCheckMessageResponse(T_FILE_STATUS.OK, request);

            T_RESPONSE_STATUS retVal;
            int fileHandle;
            T_FILE_STATUS tfileStatus;

            if (OpenFile(address, T_FILE_MODE.READ, request.TargetFileName, out retVal, out tfileStatus, out fileHandle))
            {
                CloseFile(address, fileHandle);
            }
            else if (retVal == T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED)
            {
                if (tfileStatus == T_FILE_STATUS.FAIL_WRITE_ONLY || tfileStatus == T_FILE_STATUS.FAIL_FILE_NOT_FOUND)
                {
                    retVal = T_RESPONSE_STATUS.OK;
                }
            }

            response.FileStatus = tfileStatus;
            return retVal;
        }

        /// <summary>
        /// Forwards chunk progress to the notification interface of the request currently being
        /// processed. The file name comes from the request argument, which must implement
        /// ITargetFileAction; other requests and requests without an interface are ignored.
        /// </summary>
        internal void SendFileTransferProgressChangedNotification(ECMPUserRequest request, int fileSize, int bytesTransferred, byte[] latestBytesRead, TimeSpan elapsedTime)
        {
            lock (this._currentRequest)
            {
                if (this._currentRequest == null
                || !(request is ITargetFileAction)
                || (this._currentRequest.NotificationInterface == null))
                {
                    return;
                }

                this._currentRequest.NotificationInterface.HandleFileTransferProgressUpdate((request as ITargetFileAction).TargetFileName, fileSize, bytesTransferred, latestBytesRead, elapsedTime);
            }
        }

        /// <summary>
        /// Reads a whole file in chunks. It opens the file, asks for its length for progress
        /// totals, then reads until the target's status is no longer OK_MORE_DATA. The chunks are
        /// joined and the file is closed with the length and CRC, so the target confirms the data.
        /// data is filled even when the close fails or the transfer was cancelled, with whatever
        /// was read.
        /// </summary>
        private T_RESPONSE_STATUS ReadFileBytes(CommsAddress address, ECMPUserRequest request, out byte[] data, string fileName, out T_FILE_STATUS fileStatus, out TimeSpan elapsedTime)
        {
            data = null;
            T_RESPONSE_STATUS retVal;
            int fileHandle;
            var timeStart = DateTime.Now;
            elapsedTime = TimeSpan.Zero;
            if (!OpenFile(address, T_FILE_MODE.READ, fileName, out retVal, out fileStatus, out fileHandle))
            {
                return retVal;
            }

            var totalDataLength = 0;
            var dataReadLength = 0;

            // The length is used only as the progress total. If the info reply is not OK or
            // carries other than exactly one attribute, the total stays 0 while reading continues.
            ECMPFileInfoMessageRequest fileInfoMsg = ECMPFileInfoMessageRequest.CreateFileInfo(fileHandle, T_FILE_ATTRIBUTE_TYPE.FILE_LENGTH);

            //Transmit now
            ECMPFileInfoMessageResponse fileInfoResponse;
            retVal = TransmitAndGetResponse(address, fileInfoMsg, out fileInfoResponse);
            if (retVal != T_RESPONSE_STATUS.OK)
            {
                CloseFile(address, fileHandle);
                return retVal;
            }

            if (fileInfoResponse.OK && fileInfoResponse.NumAttrs == 1)
            {
                totalDataLength = fileInfoResponse.Response.FileAttributes[0].FileLength;
            }

            var dataBufferList = new List<byte[]>();
            var moreData = true;
            // Selects the protocol value used by the response-size limits: 1 for IP addresses, 0
            // for everything else.
            var transport = (FenteVio.T_ECMP_PROTOCOL)(address.IsIPAddress ? 1 : 0);
            var requestedBytes = _defaultFileReadRequestedBytes;

            // Bluetooth LE addresses use the engine's LE buffer limit instead of the configured
            // default chunk size.
            if (address.IsBluetoothAddress)
            {
                requestedBytes = mEngine.MaxTransmitBufferBluetoothLE;
            }

            // The fallback to a smaller chunk is allowed only when it is enabled, the chosen chunk
            // exceeds the Modbus response size, and the transport's current limit also exceeds it.
            // Otherwise a timeout is a plain failure.
            bool useAdaptiveLength = _enableAdaptiveFileReadWriteBufferLength
                && requestedBytes > ECMPTxRxLayer.MaxResponseSizeModbus
                && ECMPTxRxLayer.GetMaxResponseSize(transport) > ECMPTxRxLayer.MaxResponseSizeModbus;
            // Remembers that the fallback happened, so the reduced size can be stored as the
            // transport's limit after the transfer.
            bool adaptiveHasGreatReducedFileReadRequestedBytes = false;
            _cancelTransfer = false;

            while (moreData && !_cancelTransfer)
            {
                ECMPFileReadMessageRequest fileReadMessage = new ECMPFileReadMessageRequest() { Request = ECMPFileReadRequest.CreateFileRead(fileHandle, requestedBytes) };
                // Each chunk inherits the caller's timeout override, so a slow target can be given
                // longer per chunk.
                fileReadMessage.OverridingTimeout = request.OverridingTimeout;

                ECMPFileReadMessageResponse fileReadResponse;
                retVal = TransmitAndGetResponse(address, fileReadMessage, out fileReadResponse);

                // A timeout on the very first chunk, with the fallback allowed, triggers a retry
                // at the Modbus response size. The file is closed and reopened so reading restarts
                // from offset zero. This happens at most once because useAdaptiveLength is
                // cleared, and a timeout after any data has arrived is a hard failure.
                if (retVal == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT && (useAdaptiveLength && (dataBufferList.Count == 0)))
                {
                    useAdaptiveLength = false;
                    adaptiveHasGreatReducedFileReadRequestedBytes = true;
                    requestedBytes = ECMPTxRxLayer.MaxResponseSizeModbus;
                    CloseFile(address, fileHandle);
                    if (!OpenFile(address, T_FILE_MODE.READ, fileName, out retVal, out fileStatus, out fileHandle))
                    {
                        return retVal;
                    }
                }
                else if (retVal != T_RESPONSE_STATUS.OK)
                {
                    CloseFile(address, fileHandle);
                    return retVal;
                }
                else if (!fileReadResponse.Response.OK)
                {
                    CloseFile(address, fileHandle);
                    fileStatus = fileReadResponse.Response.Status;
                    return T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
                }
                else
                {
                    // OK_MORE_DATA is the only status that asks for another chunk, so the final
                    // chunk arrives with any other OK status.
                    moreData = (fileReadResponse.Response.Status == T_FILE_STATUS.OK_MORE_DATA);

                    // A reply without bytes ends reading early. The data gathered so far is still
                    // closed with its length and CRC, so the target can reject a short read at
                    // close.
                    if (fileReadResponse.Response.BytesRead == null)
                    {
                        break;
                    }

                    dataBufferList.Add(fileReadResponse.Response.BytesRead);
                    dataReadLength += fileReadResponse.Response.BytesRead.Length;

                    // Elapsed time is measured from before the open, so it includes open, info and
                    // any fallback reopen.
                    elapsedTime = DateTime.Now - timeStart;
                    this.SendFileTransferProgressChangedNotification(request, totalDataLength, dataReadLength, fileReadResponse.Response.BytesRead, elapsedTime);
                }
            }

            // Two passes: one sums the chunk lengths, the next copies them into one array in
            // arrival order.
            var dataLength = 0;
            var idx = 0;
            //Calc length of object to allocate
            for (int j = 0; j < dataBufferList.Count; j++)
            {
                dataLength += dataBufferList[j].Length;
            }

            var dataBuffer = new byte[dataLength];

            //Copy all the bytes from the list into one large array
            foreach (var b in dataBufferList)
            {
                for (int i = 0; i < b.Length; i++)
                {
                    dataBuffer[idx] = b[i];
                    idx++;
                }
            }

            dataBufferList.Clear();

            // The CRC covers exactly the bytes received. It is sent with the close so a mismatch
            // with the target's copy makes the close fail.
            var fileCrc = CRC32.Calculate(dataBuffer, dataBuffer.Length, CRC32.T_CRC_DIRECTION.FORWARD_INCREMENT);

            data = dataBuffer;
            elapsedTime = DateTime.Now - timeStart;
            // OK requires both a successful close and no cancel request. A cancel that arrives
            // after the last chunk therefore still reports FAILED_CANCELLED.
            if (this.CloseFile(address, fileHandle, dataLength, fileCrc, out retVal, out fileStatus) && !_cancelTransfer)
            {
                return T_RESPONSE_STATUS.OK;
            }

            // Stores the reduced chunk size as the transport's maximum response size, but only
            // when the first-chunk fallback happened and adaptive response sizing is enabled in
            // settings.
            if (adaptiveHasGreatReducedFileReadRequestedBytes && _enableAdaptiveMaxResponseSize)
            {
                ECMPTxRxLayer.SetMaxResponseSize(transport, requestedBytes);
            }

            if (_cancelTransfer)
            {
                fileStatus = T_FILE_STATUS.FAIL_CANCELLED;
                return T_RESPONSE_STATUS.FAILED_CANCELLED;
            }

            return T_RESPONSE_STATUS.FAILED_TO_CLOSE_FILE;
        }

        /// <summary>
        /// Creates a directory by opening the path in CREATE_DIRECTORY mode. The handle is then
        /// closed with zero length and CRC, and the close's statuses replace the open's. If the
        /// open fails, the open's statuses are returned unchanged.
        /// </summary>
        private T_RESPONSE_STATUS FolderCreate(CommsAddress address, string path, out T_FILE_STATUS fileStatus)
        {
            T_RESPONSE_STATUS retVal;

            int fileHandle;


            if (OpenFile(address, T_FILE_MODE.CREATE_DIRECTORY, path, out retVal, out fileStatus, out fileHandle))
            {
                this.CloseFile(address, fileHandle, 0, 0, out retVal, out fileStatus);
            }

            return retVal;
        }

        /// <summary>
        /// Writes a whole byte array to a target file in chunks. Unless DisableAutoBufferSize is
        /// set, it first asks the target for its buffer size to size the chunks. It then opens the
        /// file for create, writes each chunk with a progress callback, and closes with the total
        /// length and CRC. An info exchange failure returns before any file is opened.
        /// </summary>
        internal T_RESPONSE_STATUS WriteFileBytes(CommsAddress address, ECMPUserRequest request, byte[] data, string fileName, FileWriteOptions options, SendFileTransferProgressChangedNotificationDelegate notificationDelegate, out T_FILE_STATUS fileStatus, out TimeSpan elapsedTime)
        {
            fileStatus = T_FILE_STATUS.FAIL_TIMEOUT;
            T_RESPONSE_STATUS retVal;
            var timeStart = DateTime.Now;
            elapsedTime = new TimeSpan();
            int maxWriteSize = 0;
            if (notificationDelegate == null)
            {
                // Without a caller-supplied callback, progress goes to the current request's
                // notification interface.
                notificationDelegate = new SendFileTransferProgressChangedNotificationDelegate(this.SendFileTransferProgressChangedNotification);
            }

            if (!(options.HasFlag(FileWriteOptions.DisableAutoBufferSize)))
            {
                //Reset the node's buffer size to largest possible value
                ECMPInfoMessageResponse infoResponse;
                retVal = TransmitAndGetResponse(address, new ECMPInfoMessageRequest(), out infoResponse);
                if (retVal != T_RESPONSE_STATUS.OK)
                {
                    return retVal;
                }
                else if (infoResponse.Info.BufferSizeBytes > 0)
                {
                    maxWriteSize = infoResponse.Info.BufferSizeBytes;
                }
            }
            // clampOverride is true, so a user limit smaller than the target's buffer caps the
            // chunk. Example: the target reports a large buffer but the user limit is 256, so
            // chunks are at most 256 bytes before the global cap and 4-byte rounding.
            maxWriteSize = GetMaxTransmitBufferSizeForCurrentRequest(address, ECMPFileWriteMessageRequest.RequestLength, maxWriteSize, true);

            int fileHandle;
            if (!OpenFile(address, T_FILE_MODE.CREATE, fileName, out retVal, out fileStatus, out fileHandle))
            {
                return retVal;
            }

            //Calculate the CRC of the whole buffer
            var fileCrc = CRC32.Calculate(data, data.Length, CRC32.T_CRC_DIRECTION.FORWARD_INCREMENT);

            //Write the bytes to the file
            var dataLength = data.Length;
            var ByteStart = 0;
            // Takes the first chunk. For an empty array this is null, so the loop is skipped and
            // the file is created and closed with length 0.
            var buffer = BytesFrom(data, ref ByteStart, maxWriteSize);
            var totalBytesWritten = 0;
            _cancelTransfer = false;

            // The fallback to smaller chunks applies only when it is enabled, the chunk exceeds
            // the Modbus response size, and the data needs more than one chunk. A single-chunk
            // write that times out is a plain failure.
            bool useAdaptiveLength = _enableAdaptiveFileReadWriteBufferLength && maxWriteSize > ECMPTxRxLayer.MaxResponseSizeModbus && dataLength > maxWriteSize;

            while (buffer != null && !_cancelTransfer)
            {
                //Issue the call to write the file
                ECMPFileWriteMessageResponse fileWriteResponse;
                ECMPFileWriteMessageRequest fileWriteMessage = ECMPFileWriteMessageRequest.CreateFileWrite(fileHandle, buffer);
                // Every chunk uses the caller's timeout override.
                fileWriteMessage.OverridingTimeout = request.OverridingTimeout;

                retVal = TransmitAndGetResponse(address, fileWriteMessage, out fileWriteResponse);
                if (retVal != T_RESPONSE_STATUS.OK)
                {
                    // The handle is closed before deciding whether to retry, because a retry
                    // reopens the file.
                    CloseFile(address, fileHandle);
                    // First-chunk timeout with the fallback allowed: the write restarts from byte
                    // 0 with Modbus-sized chunks on a freshly reopened file, which replaces the
                    // partial file. This happens at most once because useAdaptiveLength is
                    // cleared.
                    if ((retVal == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT && totalBytesWritten == 0) && useAdaptiveLength)
                    {
                        useAdaptiveLength = false;
                        maxWriteSize = ECMPTxRxLayer.MaxResponseSizeModbus;
                        ByteStart = 0;
                        buffer = BytesFrom(data, ref ByteStart, maxWriteSize);
                        if (!OpenFile(address, T_FILE_MODE.CREATE, fileName, out retVal, out fileStatus, out fileHandle))
                        {
                            return retVal;
                        }
                    }
                    else
                    {
                        return retVal;
                    }
                }
                else if (!fileWriteResponse.OK)
                {
                    fileStatus = fileWriteResponse.Status;
                    CloseFile(address, fileHandle);
                    return T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
                }
                else
                {
                    //write was successful, write again?
                    totalBytesWritten += buffer.Length;
                    elapsedTime = DateTime.Now - timeStart;

                    // Write progress passes null for latest bytes; only read progress passes the
                    // chunk just received.
                    notificationDelegate(request, data.Length, totalBytesWritten, null, elapsedTime);

                    //Get the next set of bytes
                    buffer = BytesFrom(data, ref ByteStart, maxWriteSize);
                }
            }

            //Close the file
            if (this.CloseFile(address, fileHandle, dataLength, fileCrc, out retVal, out fileStatus) && !_cancelTransfer)
            {
                // Success needs both the close's length and CRC check to pass and no cancel to
                // have been requested.
                return T_RESPONSE_STATUS.OK;
            }

            // A cancel still closes the file with the full intended length and CRC. That close's
            // status is then replaced with FAIL_CANCELLED.
            if (_cancelTransfer)
            {
                fileStatus = T_FILE_STATUS.FAIL_CANCELLED;
                return T_RESPONSE_STATUS.FAILED_CANCELLED;
            }

            return T_RESPONSE_STATUS.FAILED_TO_CLOSE_FILE;
        }

        /// <summary>
        /// Gets a handle by opening the file in CREATE mode, then issues a delete command against
        /// that handle. Any failure, transport or target, becomes FAILED_TO_DELETE_FILE after the
        /// handle is closed.
        /// </summary>
        private T_RESPONSE_STATUS DeleteFile(CommsAddress address, string fileName, out T_FILE_STATUS fileStatus)
        {
            T_RESPONSE_STATUS retVal;
            int fileHandle;

            // Open the file for deletion
            if (!OpenFile(address, T_FILE_MODE.CREATE, fileName, out retVal, out fileStatus, out fileHandle))
            {
                return retVal;
            }

            // Delete the file
            ECMPFileDeleteMessageResponse fileDeleteResponse;
            retVal = TransmitAndGetResponse(address, ECMPFileDeleteMessageRequest.CreateFileDelete(fileHandle), out fileDeleteResponse);
            if ((retVal != T_RESPONSE_STATUS.OK) || !fileDeleteResponse.OK)
            {
                CloseFile(address, fileHandle);
                // When no reply arrived there is no target status, so -1 cast to the status type
                // is reported.
                fileStatus = fileDeleteResponse != null ? fileDeleteResponse.Status : (T_FILE_STATUS)(-1);
                return T_RESPONSE_STATUS.FAILED_TO_DELETE_FILE;
            }

            return T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Lists a directory by opening it in INFO mode and sending the same list request
        /// repeatedly, collecting each page of entries until the target stops answering
        /// OK_MORE_DATA. The directory is closed with zero length and CRC, and the close's status
        /// becomes the final response.Status.
        /// </summary>
        private T_RESPONSE_STATUS ListFiles(CommsAddress address, FileListRequest request, out FileListResponse response)
        {
            response = null;
            response = new FileListResponse()
            {
                Request = request,
                Status = T_FILE_STATUS.FAIL_UNINITIALIZED
            };

            //Get the file handle for the directory
            T_RESPONSE_STATUS retVal;
            T_FILE_STATUS fileStatus;
            int fileHandle;

            // Any open failure, transport or target, is reported as FAILED_FILE_NOT_OPENED, and
            // response.Status stays FAIL_UNINITIALIZED.
            if (!OpenFile(address, T_FILE_MODE.INFO, request.Directory, out retVal, out fileStatus, out fileHandle))
            {
                return T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED;
            }

            //Setup the list message
            ECMPFileListMessageResponse fileListResponse;
            var fileListMsgRequest = new ECMPFileListMessageRequest(fileHandle, 10);

            //Get the first set of file names
            retVal = TransmitAndGetResponse(address, fileListMsgRequest, out fileListResponse);
            // When the first exchange succeeds but the target replies not OK, the method returns
            // OK and the target's failure appears only in response.Status.
            if ((retVal != T_RESPONSE_STATUS.OK) || !fileListResponse.OK)
            {
                if (fileListResponse != null)
                {
                    response.Status = fileListResponse.Status;
                }

                CloseFile(address, fileHandle);
                return retVal;
            }

            response.DirectoryHash = fileListResponse.Hash;
            response.Status = fileListResponse.Status;

            bool moreData;
            // If the caller passed the hash from an earlier listing and it matches, no entries are
            // copied and paging stops. The caller keeps its previous list, marked as unchanged.
            if (request.DirectoryHash.HasValue && request.DirectoryHash.Value == fileListResponse.Hash)
            {
                //The directory has not changed since the caller last listed it
                response.DirectoryContentUnchanged = true;
                moreData = false;
            }
            else
            {
                response.DirectoryEntries.AddRange(fileListResponse.DirectoryEntries);
                moreData = (fileListResponse.Status == T_FILE_STATUS.OK_MORE_DATA);
            }

            // The same request object is reused for every page. A page whose OK flag is false adds
            // no entries but can still ask for more.
            while (moreData)
            {
                //Get a set of file names
                retVal = TransmitAndGetResponse(address, fileListMsgRequest, out fileListResponse);
                // A transport failure mid-listing keeps the entries collected so far in the
                // response and closes the handle.
                if (retVal != T_RESPONSE_STATUS.OK)
                {
                    if (fileListResponse != null)
                    {
                        response.Status = fileListResponse.Status;
                    }

                    CloseFile(address, fileHandle);
                    return retVal;
                }

                moreData = (fileListResponse.Status == T_FILE_STATUS.OK_MORE_DATA);

                if (fileListResponse.OK)
                {
                    response.DirectoryEntries.AddRange(fileListResponse.DirectoryEntries);
                }

                response.Status = fileListResponse.Status;
            }

            // The final status always comes from the close, replacing the last page's status.
            if (!CloseFile(address, fileHandle, 0, 0, out retVal, out fileStatus))
            {
                response.Status = fileStatus;
                return T_RESPONSE_STATUS.FAILED_TO_CLOSE_FILE;
            }

            response.Status = fileStatus;
            return T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Checks existence by opening for read and closing again. A write-only refusal proves the
        /// file exists, so it counts as found. Any other refusal's status is reported, and a
        /// transport failure leaves Status as FAIL_UNINITIALIZED from OpenFile. The close result is
        /// ignored.
        /// </summary>
        private T_RESPONSE_STATUS FileExists(CommsAddress address, FileExistsRequest request, out FileExistsResponse response)
        {
            response = new FileExistsResponse();
            response.Request = request;
            response.Status = T_FILE_STATUS.FAIL_FILE_NOT_FOUND;

            //Test for existence
            int fileHandle;
            T_RESPONSE_STATUS retVal;
            T_FILE_STATUS fileStatus;

            if (!OpenFile(address, T_FILE_MODE.READ, request.TargetFileName, out retVal, out fileStatus, out fileHandle))
            {
                if (retVal == T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED && fileStatus == T_FILE_STATUS.FAIL_WRITE_ONLY)
                {
                    response.Status = T_FILE_STATUS.OK;
                    return T_RESPONSE_STATUS.OK;
                }

                response.Status = fileStatus;
                return retVal;
            }

            //The file must exist!
            response.Status = T_FILE_STATUS.OK;

            //Close the file and exit
            T_RESPONSE_STATUS ignored;
            T_FILE_STATUS ignored2;
            CloseFile(address, fileHandle, 0, 0, out ignored, out ignored2);

            return T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Opens the path in INFO mode and sends an info request built from the caller's request.
        /// On success the whole response object is replaced by the target's. The handle is closed
        /// whatever the info exchange returned.
        /// </summary>
        private T_RESPONSE_STATUS FileInfo(CommsAddress address, FileInfoRequest request, out FileInfoResponse response)
        {
            response = new FileInfoResponse(request)
            {
                Status = T_FILE_STATUS.FAIL_FILE_NOT_FOUND
            };

            //Open file info
            T_RESPONSE_STATUS retVal;
            T_FILE_STATUS fileStatus;
            int fileHandle;
            // An open failure overwrites the NOT_FOUND default with the target's status only when
            // the target itself refused the open.
            if (!OpenFile(address, T_FILE_MODE.INFO, request.TargetFileName, out retVal, out fileStatus, out fileHandle))
            {
                if (retVal == T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED)
                {
                    response.Status = fileStatus;
                }

                return retVal;
            }

            //Get info
            var req = new ECMPFileInfoMessageRequest(fileHandle, request);
            ECMPFileInfoMessageResponse resp;
            retVal = TransmitAndGetResponse(address, req, out resp);
            if (retVal == T_RESPONSE_STATUS.OK)
            {
                // The target's response replaces the one created above, so the NOT_FOUND default
                // applies only to failure paths.
                response = resp.Response;
            }

            CloseFile(address, fileHandle);
            return retVal;
        }

        /// <summary>
        /// Sends the caller's bytes through the target in chunks, marking the first and the last
        /// chunk; CheckOutput is passed only on the last. After the last chunk it keeps sending
        /// empty follow-up requests while the target reports MoreData. Every non-empty embedded
        /// reply is joined in order. Example: 300 bytes with 128-byte chunks go as 128, 128, 44,
        /// and only the 44-byte request carries the last flag.
        /// </summary>
        private T_RESPONSE_STATUS TunnelFrame(CommsAddress address, TunnelFrameRequest tunnelRequest, out TunnelFrameResponse tunnelResponse)
        {
            var byteStart = 0;
            List<byte[]> dataBufferList = new List<byte[]>();
            bool moreData = true;
            bool isMoreData = false;
            tunnelResponse = null;

            //Calculate overall length
            var length = 0;
            if (tunnelRequest.Bytes != null)
            {
                length = tunnelRequest.Bytes.Length;
            }

            //Get 'chunk' of request bytes
            var maxBufferSize = GetMaxTransmitBufferSizeForCurrentRequest(address, ECMPTunnelFrameMessageRequest.RequestLength);
            // Null input is treated as empty. BytesFrom then returns null, so a single request is
            // sent with no data, flagged both first and last.
            var data = BytesFrom(tunnelRequest.Bytes ?? new byte[0], ref byteStart, maxBufferSize);
            var firstRequest = true;

            //Send the tunnel request
            while (isMoreData || moreData)
            {
                //Is there anymore?
                moreData = byteStart < length;

                //Create tunnel request
                ECMPTunnelFrameMessageRequest req;
                if (!isMoreData)
                {
                    // firstRequest is cleared after the first data request, so only that one is
                    // flagged first.
                    req = ECMPTunnelFrameMessageRequest.CreateTunnelFrameRequest(data, firstRequest, !moreData, tunnelRequest.CheckOutput && !moreData);
                    firstRequest = false;
                }
                else
                {
                    // in the event that the target response contains more data
                    req = ECMPTunnelFrameMessageRequest.CreateTunnelFrameRequest(null, false, false, true);
                }

                req.OverridingTimeout = tunnelRequest.OverridingTimeout;

                //Transmit and get response
                ECMPTunnelFrameMessageResponse tunnelResp;
                var retVal = TransmitAndGetResponse(address, req, out tunnelResp);
                if (retVal != T_RESPONSE_STATUS.OK)
                {
                    // Any failed exchange abandons the tunnel and discards collected data;
                    // tunnelResponse stays null.
                    return retVal;
                }

                // When the target says it is resetting, the worker sleeps for the configured
                // tunnel delay before continuing, provided timeouts are configured.
                if (tunnelResp.TargetResetting)
                {
                    var timeouts = ECMPMessageRequestBase.Timeouts();
                    if (timeouts != null)
                    {
                        System.Threading.Thread.Sleep(timeouts.TunnelNodeResettingDelay);
                    }
                }

                // Response data storage
                if ((tunnelResp.EmbeddedData != null) && (tunnelResp.EmbeddedData.Length > 0))
                {
                    dataBufferList.Add(tunnelResp.EmbeddedData);
                }

                if (moreData)
                {
                    //Get the next bytes to send
                    data = BytesFrom(tunnelRequest.Bytes, ref byteStart, maxBufferSize);
                }
                else
                {
                    // ack-sequence
                    isMoreData = tunnelResp.MoreData;
                }
            }

            // Target has now responded with it's full result
            length = 0;
            byteStart = 0;

            //Calc length of object to allocate
            for (int j = 0; j < dataBufferList.Count; j++)
            {
                length += dataBufferList[j].Length;
            }

            byte[] dataBuffer;

            dataBuffer = new byte[length];

            //Copy all the bytes from the list into one large array
            foreach (var b in dataBufferList)
            {
                for (int i = 0; i < b.Length; i++)
                {
                    dataBuffer[byteStart] = b[i];
                    byteStart++;
                }
            }

            dataBufferList.Clear();

            tunnelResponse = new TunnelFrameResponse(tunnelRequest) { Bytes = dataBuffer };
            return T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Specifically added because nodes and modules sometimes need a chance to
        /// "stabilise" before bothering them again.
        /// </summary>
        internal void DelayPostFileWrite()
        {
            // With no timeout configuration, or a delay of 0 or less, this returns at once.
            // HandleCompoundRequests calls it only after a successful write.
            var timeouts = ECMPMessageRequestBase.Timeouts();
            if (timeouts != null)
            {
                var wait = timeouts.PostFileWriteDelay;
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        /// <summary>
        /// Handles the request types that need more than one exchange or local disk access. It
        /// returns true when the request was handled here, with results in the out parameters. It
        /// returns false to let ProcessRequest send the request as one protocol message; that
        /// happens for unrecognised types and for FileExistsRequest when UseFileExistsCommand is
        /// set.
        /// </summary>
        private bool HandleCompoundRequests(CommsAddress Address
            , object Request
            , IMessageTransceiveNotification transceiveNotification
            , out ECMPUserResponse TheResponse, out T_RESPONSE_STATUS TheResponseStatus)
        {
            T_FILE_STATUS fileStatus;
            var retVal = true;
            TheResponse = null;
            TheResponseStatus = T_RESPONSE_STATUS.FAILED_UNRECOGNISED_TRANSMIT_REQUEST;

            // Runs each inner request through ProcessRequest in order, so batches can nest. A
            // batch with a null list returns true with no response and
            // FAILED_UNRECOGNISED_TRANSMIT_REQUEST.
            if (Request is ECMPCompoundRequest)
            {
                ECMPCompoundRequest req = (ECMPCompoundRequest)Request;
                ECMPCompoundResponse response = new ECMPCompoundResponse(req);

                if (req.Requests != null)
                {
                    TheResponseStatus = T_RESPONSE_STATUS.OK;

                    foreach (var userRequest in req.Requests)
                    {
                        ECMPUserResponse userResponse;
                        T_RESPONSE_STATUS individualStatus = T_RESPONSE_STATUS.FAILED_UNRECOGNISED_TRANSMIT_REQUEST;

                        // ProcessRequest returns false for a null, unconstructable, cancelled or
                        // untransmittable request. The whole batch stops as FAILED_TO_TRANSMIT and
                        // that entry is not added.
                        if (!ProcessRequest(Address, userRequest, transceiveNotification, out userResponse, out individualStatus))
                        {
                            //Failed to transmit
                            TheResponseStatus = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;
                            break;
                        }

                        response.Responses.Add(userResponse);
                        response.ResponseStatuses.Add(individualStatus);

                        //Was it a timeout?
                        if (individualStatus == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT)
                        {
                            //No point in continuing!
                            TheResponseStatus = T_RESPONSE_STATUS.RESPONSE_TIMED_OUT;
                            break;
                        }
                    }

                    TheResponse = response;
                }
            }
            else if (Request is FileIsWriteOnlyCheckMessageRequest)
            {
                FileIsWriteOnlyCheckMessageRequest request = (FileIsWriteOnlyCheckMessageRequest)Request;
                FileIsWriteOnlyCheckMessageResponse response;
                var responseRetVal = this.FileIsWriteOnly(Address, request, out response);
                TheResponseStatus = responseRetVal;
                TheResponse = response;
            }
            else if (Request is TunnelFrameRequest)
            {
                TunnelFrameRequest tunnelRequest = (TunnelFrameRequest)Request;
                TunnelFrameResponse tunnelResponse = null;

                var responseRetVal = this.TunnelFrame(Address, tunnelRequest, out tunnelResponse);
                TheResponseStatus = responseRetVal;
                TheResponse = tunnelResponse;
            }
            else if (Request is FileWriteBytesMessageRequest)
            {
                var req = (FileWriteBytesMessageRequest)Request;
                TimeSpan tim;
                // Passing null makes WriteFileBytes report progress to the current request's
                // notification interface.
                var retValRequestFileWrite = WriteFileBytes(Address, req, req.Bytes, req.TargetFileName, req.Options, null, out fileStatus, out tim);



                var response = new FileWriteBytesMessageResponse(req);
                response.TargetFileName = req.TargetFileName;
                response.Status = fileStatus;
                response.TimeTaken = tim;

                // The settle delay follows only a successful write, so a failed write returns to
                // the caller without waiting.
                if (retValRequestFileWrite == T_RESPONSE_STATUS.OK)
                {
                    this.DelayPostFileWrite();
                }

                TheResponse = response;
                TheResponseStatus = retValRequestFileWrite;
            }
            else if (Request is FileWriteDiskMessageRequest)
            {
                var req = (FileWriteDiskMessageRequest)Request;

                try
                {
                    T_RESPONSE_STATUS retValRequest;
                    TimeSpan tim;
                    // Every step in this block, including the disk read, boot-data parsing and the
                    // target write, is covered by the catch below. Any exception is reported as
                    // FAILED_FILE_UNABLE_TO_READ_FROM_DISK with no response.
                    var bytesFromDisk = System.IO.File.ReadAllBytes(req.DiskFileName);
                    UBAHandler ubaHandler = null;
                    // When the request reports IsUserBootApplication and LoadUBAData returns a
                    // handler, that handler performs the write through this queue. Otherwise the
                    // file bytes are written as they are.
                    if (req.IsUserBootApplication())
                    {
                        ubaHandler = UBAHandler.LoadUBAData(bytesFromDisk);
                    }

                    if (ubaHandler != null)
                    {
                        retValRequest = ubaHandler.Write(this, Address, req, req.Options, out fileStatus, out tim);
                    }
                    else
                    {
                        retValRequest = WriteFileBytes(Address, req, bytesFromDisk, req.TargetFileName, req.Options, null, out fileStatus, out tim);
                    }

                    var response = new FileWriteDiskMessageResponse(req)
                    {
                        TargetFileName = req.TargetFileName,
                        Status = fileStatus,
                        TimeTaken = tim
                    };

                    if (retValRequest == T_RESPONSE_STATUS.OK)
                    {
                        this.DelayPostFileWrite();
                    }

                    TheResponse = response;
                    TheResponseStatus = retValRequest;

                } catch (Exception)
                {
                    TheResponse = null;
                    TheResponseStatus = T_RESPONSE_STATUS.FAILED_FILE_UNABLE_TO_READ_FROM_DISK;
                }
            }
            else if (Request is FolderCreateMessageRequest)
            {
                var req = (FolderCreateMessageRequest)Request;

                try
                {
                    // Exceptions from the folder exchange are reported as FAILED_FILE_NOT_OPENED
                    // with no response.
                    var retValRequest = FolderCreate(Address, req.FolderPath, out fileStatus);

                    var response = new FolderCreateMessageResponse(req);
                    response.FolderPath = req.FolderPath;
                    response.Status = fileStatus;

                    TheResponse = response;
                    TheResponseStatus = retValRequest;
                } catch (Exception)
                {
                    TheResponse = null;
                    TheResponseStatus = T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED;
                }
            }
            else if (Request is FileReadBytesMessageRequest)
            {
                var req = (FileReadBytesMessageRequest)Request;

                byte[] data;
                TimeSpan tim;
                // On failure data may hold a partial read, and it is still put in the response.
                var retValMessageQueue = ReadFileBytes(Address, req, out data, req.TargetFileName, out fileStatus, out tim);

                var response = new FileReadBytesMessageResponse(req);
                response.TargetFileName = req.TargetFileName;
                response.Bytes = data;
                response.Status = fileStatus;
                response.TimeTaken = tim;
                TheResponse = response;
                TheResponseStatus = retValMessageQueue;
            }
            else if (Request is FileReadDiskMessageRequest)
            {
                var req = (FileReadDiskMessageRequest)Request;

                byte[] data;
                TimeSpan tim;
                var retValRequest = ReadFileBytes(Address, req, out data, req.TargetFileName, out fileStatus, out tim);

                var response = new FileReadDiskMessageResponse(req);
                response.TargetFileName = req.TargetFileName;
                response.Status = fileStatus;
                response.TimeTaken = tim;

                // The disk file is written only after a fully successful read. A disk error
                // changes the result to FAILED_UNABLE_TO_WRITE_DISK_FILE, while Status keeps the
                // target's status.
                if (retValRequest == T_RESPONSE_STATUS.OK)
                {
                    try
                    {
                        System.IO.File.WriteAllBytes(req.DiskFileName, data);
                    } catch (Exception)
                    {
                        retValRequest = T_RESPONSE_STATUS.FAILED_UNABLE_TO_WRITE_DISK_FILE;
                    }
                }

                TheResponse = response;
                TheResponseStatus = retValRequest;
            }
            else if (Request is FileDeleteMessageRequest)
            {
                var req = (FileDeleteMessageRequest)Request;

                var retValRequest = DeleteFile(Address, req.TargetFileName, out fileStatus);

                FileDeleteMessageResponse response = new FileDeleteMessageResponse(req);
                response.TargetFileName = req.TargetFileName;
                response.Status = fileStatus;

                TheResponse = response;
                TheResponseStatus = retValRequest;
            }
            else if (Request is FileListRequest)
            {
                FileListRequest req = (FileListRequest)Request;

                FileListResponse response;
                var retValRequest = ListFiles(Address, req, out response);

                TheResponse = response;
                TheResponseStatus = retValRequest;
            }
            else if (Request is FileExistsRequest)
            {
                FileExistsRequest req = (FileExistsRequest)Request;

                // With the native command, returning false hands the request to ConstructMessage,
                // which builds an ECMPFileExistsMessageRequest. Otherwise existence is probed by
                // opening the file.
                if (req.UseFileExistsCommand)
                {
                    // target supports the File_Exists command
                    retVal = false; // continue to normal processing
                }
                else
                {
                    FileExistsResponse response;
                    var retValRequest = FileExists(Address, req, out response);

                    TheResponse = response;
                    TheResponseStatus = retValRequest;
                }
            }
            else if (Request is FileInfoRequest)
            {
                FileInfoRequest req = (FileInfoRequest)Request;

                FileInfoResponse response;
                var retValFileInfo = FileInfo(Address, req, out response);

                TheResponse = response;
                TheResponseStatus = retValFileInfo;
            }
            else
            {
                // Not a multi-exchange request; ProcessRequest will try to build a single message
                // from it.
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Wraps a user request in the protocol message for its type and copies the timeout
        /// override onto it. The first matching type test wins, so a type deriving from one tested
        /// earlier gets the earlier wrapper. An unrecognised type returns null, which
        /// ProcessRequest treats as a failure to send.
        /// </summary>
        internal static ECMPMessageRequestBase ConstructMessage(ECMPUserRequest Request)
        {
            ECMPMessageRequestBase message = null;

            //Create the object
            if (Request is ECMPInfoRequest)
            {
                message = new ECMPInfoMessageRequest();
            }
            else if (Request is ECMPIdentifyRequest)
            {
                message = new ECMPIdentifyMessageRequest
                {
                    Request = (ECMPIdentifyRequest)Request
                };
            }
            else if (Request is ECMPGetNextObjectsRequest)
            {
                message = new ECMPGetNextObjectsMessageRequest
                {
                    Request = (ECMPGetNextObjectsRequest)Request
                };
            }
            else if (Request is ECMPObjectInfoRequest)
            {
                message = new ECMPObjectInfoMessageRequest
                {
                    Request = (ECMPObjectInfoRequest)Request
                };
            }
            else if (Request is ECMPTestModeRequestBase)
            {
                message = new ECMPTestModeMessageRequest
                {
                    Request = (ECMPTestModeRequestBase)Request
                };
            }
            else if (Request is ECMPReadRequest)
            {
                message = new ECMPReadMessageRequest
                {
                    Request = (ECMPReadRequest)Request
                };
            }
            else if (Request is ECMPRecorderSetupRequest)
            {
                message = new ECMPRecorderSetupMessageRequest
                {
                    Request = (ECMPRecorderSetupRequest)Request
                };
            }
            else if (Request is ECMPRecorderReadRequest)
            {
                message = new ECMPRecorderReadMessageRequest
                {
                    Request = (ECMPRecorderReadRequest)Request
                };
            }
            else if (Request is ECMPRecorderCapabilitiesRequest)
            {
                message = new ECMPRecorderCapabilitiesMessageRequest
                {
                    Request = (ECMPRecorderCapabilitiesRequest)Request
                };
            }
            else if (Request is ECMPReadWithTypeRequest)
            {
                message = new ECMPReadWithTypeMessageRequest
                {
                    Request = (ECMPReadWithTypeRequest)Request
                };
            }
            else if (Request is ECMPResetRequest)
            {
                message = new ECMPResetMessageRequest((ECMPResetRequest)Request);
            }
            else if (Request is ECMPFileOpenRequest)
            {
                message = new ECMPFileOpenMessageRequest() { Request = (ECMPFileOpenRequest)Request };
            }
            else if (Request is ECMPFileReadRequest)
            {
                var castedRequest = (ECMPFileReadRequest)Request;

                // Added to ensure the ECMPFileReadMessageRequest's RequestedBytes length
                // does not exceed the MaxTransmitBuffer, which would cause failure of
                // GetCheckedBufferSize() preventing request generation.
                if (castedRequest.RequestedBytes > _defaultFileReadRequestedBytes)
                {
                    castedRequest.RequestedBytes = _defaultFileReadRequestedBytes;
                }

                // The clamp above writes into the caller's request object, so the caller sees the
                // reduced RequestedBytes afterwards.
                message = new ECMPFileReadMessageRequest() { Request = castedRequest };
            }
            else if (Request is ECMPFileCloseRequest)
            {
                message = new ECMPFileCloseMessageRequest() { Request = (ECMPFileCloseRequest)Request };
            }
            else if (Request is ECMPWriteRequest)
            {
                message = new ECMPWriteMessageRequest
                {
                    Request = (ECMPWriteRequest)Request
                };
            }
            else if (Request is ECMPSyncInfoRequest)
            {
                message = new ECMPSyncInfoMessageRequest
                {
                    Request = (ECMPSyncInfoRequest)Request
                };
            }
            else if (Request is ECMPCyclicLinkRequestBase)
            {
                message = new ECMPCyclicLinkMessageRequest
                {
                    Request = (ECMPCyclicLinkRequestBase)Request
                };
            }
            else if (Request is ECMPDiagnosticRequest)
            {
                message = new ECMPDiagnosticMessageRequest
                {
                    Request = (ECMPDiagnosticRequest)Request
                };
            }
            else if (Request is ECMPProgramStatusRequest)
            {
                message = new ECMPProgramStatusMessageRequest
                {
                    Request = (ECMPProgramStatusRequest)Request
                };
            }
            else if (Request is ECMPProgramControlRequest)
            {
                message = new ECMPProgramControlMessageRequest
                {
                    Request = (ECMPProgramControlRequest)Request
                };
            }
            else if (Request is ECMPInterrogateRequest)
            {
                message = new ECMPInterrogateMessageRequest((ECMPInterrogateRequest)Request);
            }
            else if (Request is FileExistsRequest)
            {
                message = new ECMPFileExistsMessageRequest((FileExistsRequest)Request);
            }

            if (message != null)
            {
                message.OverridingTimeout = Request.OverridingTimeout;
            }
            return message;
        }

        /// <summary>
        /// Unwraps the inner response from a protocol reply, links it back to the request that
        /// produced it and copies the reply's timestamp. The link uses an 'as' cast, so a request
        /// of an unexpected type leaves Request null. A null or unrecognised reply yields no
        /// response and FAILED_UNEXPECTED_RESPONSE.
        /// </summary>
        internal static void HandleResponse(ECMPMessageResponseBase TheResponseMessage, ECMPUserRequest Request, out ECMPUserResponse Response, out T_RESPONSE_STATUS ResponseStatus)
        {
            Response = null;
            ResponseStatus = T_RESPONSE_STATUS.OK;

            if (TheResponseMessage is ECMPInfoMessageResponse)
            {
                ECMPInfoMessageResponse infoResponse = TheResponseMessage as ECMPInfoMessageResponse;
                infoResponse.Info.Request = Request as ECMPInfoRequest;

                Response = infoResponse.Info;
            }
            else if (TheResponseMessage is ECMPIdentifyMessageResponse)
            {
                ECMPIdentifyMessageResponse idResponse = TheResponseMessage as ECMPIdentifyMessageResponse;
                idResponse.Response.Request = Request as ECMPIdentifyRequest;

                Response = idResponse.Response;
            }
            else if (TheResponseMessage is ECMPInterrogateMessageResponse)
            {
                ECMPInterrogateMessageResponse interrogateResponse = TheResponseMessage as ECMPInterrogateMessageResponse;
                interrogateResponse.Response.Request = Request as ECMPInterrogateRequest;

                Response = interrogateResponse.Response;
            }
            else if (TheResponseMessage is ECMPGetNextObjectsMessageResponse)
            {
                ECMPGetNextObjectsMessageResponse getNextResponse = TheResponseMessage as ECMPGetNextObjectsMessageResponse;
                getNextResponse.Response.Request = Request as ECMPGetNextObjectsRequest;

                Response = getNextResponse.Response;
            }
            else if (TheResponseMessage is ECMPObjectInfoMessageResponse)
            {
                ECMPObjectInfoMessageResponse responseObject = TheResponseMessage as ECMPObjectInfoMessageResponse;
                responseObject.Response.Request = Request as ECMPObjectInfoRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPTestModeMessageResponse)
            {
                ECMPTestModeMessageResponse responseObject = TheResponseMessage as ECMPTestModeMessageResponse;
                responseObject.Response.Request = Request as ECMPTestModeRequestBase;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPReadMessageResponse)
            {
                ECMPReadMessageResponse responseObject = TheResponseMessage as ECMPReadMessageResponse;
                responseObject.Response.Request = Request as ECMPReadRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPRecorderSetupMessageResponse)
            {
                ECMPRecorderSetupMessageResponse responseObject = TheResponseMessage as ECMPRecorderSetupMessageResponse;
                responseObject.Response.Request = Request as ECMPRecorderSetupRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPRecorderReadMessageResponse)
            {
                ECMPRecorderReadMessageResponse responseObject = TheResponseMessage as ECMPRecorderReadMessageResponse;
                responseObject.Response.Request = Request as ECMPRecorderReadRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPRecorderCapabilitiesMessageResponse)
            {
                ECMPRecorderCapabilitiesMessageResponse responseObject = TheResponseMessage as ECMPRecorderCapabilitiesMessageResponse;
                responseObject.Response.Request = Request as ECMPRecorderCapabilitiesRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPReadWithTypeMessageResponse)
            {
                ECMPReadWithTypeMessageResponse responseObject = TheResponseMessage as ECMPReadWithTypeMessageResponse;
                responseObject.Response.Request = Request as ECMPReadWithTypeRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPResetMessageResponse)
            {
                ECMPResetMessageResponse responseObject = TheResponseMessage as ECMPResetMessageResponse;
                responseObject.Response.Request = Request as ECMPResetRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPWriteMessageResponse)
            {
                ECMPWriteMessageResponse writeResponse = TheResponseMessage as ECMPWriteMessageResponse;
                writeResponse.Response.Request = Request as ECMPWriteRequest;

                Response = writeResponse.Response;
            }
            else if (TheResponseMessage is ECMPSyncInfoMessageResponse)
            {
                ECMPSyncInfoMessageResponse syncResponse = TheResponseMessage as ECMPSyncInfoMessageResponse;
                syncResponse.Response.Request = Request as ECMPSyncInfoRequest;

                Response = syncResponse.Response;
            }
            else if (TheResponseMessage is ECMPCyclicLinkMessageResponse)
            {
                ECMPCyclicLinkMessageResponse responseObject = TheResponseMessage as ECMPCyclicLinkMessageResponse;
                responseObject.Response.Request = Request as ECMPCyclicLinkRequestBase;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPDiagnosticMessageResponse)
            {
                ECMPDiagnosticMessageResponse responseObject = TheResponseMessage as ECMPDiagnosticMessageResponse;
                responseObject.Response.Request = Request as ECMPDiagnosticRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPProgramStatusMessageResponse)
            {
                ECMPProgramStatusMessageResponse responseObject = TheResponseMessage as ECMPProgramStatusMessageResponse;
                responseObject.Response.Request = Request as ECMPProgramStatusRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPProgramControlMessageResponse)
            {
                ECMPProgramControlMessageResponse responseObject = TheResponseMessage as ECMPProgramControlMessageResponse;
                responseObject.Response.Request = Request as ECMPProgramControlRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPErrorMessageResponse)
            {
                // An error reply is passed through as an ordinary response with OK status. Callers
                // tell it apart by its type, and it keeps the original request whatever its type.
                ECMPErrorMessageResponse responseObject = TheResponseMessage as ECMPErrorMessageResponse;
                responseObject.Response.Request = Request;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPFileExistsMessageResponse)
            {
                ECMPFileExistsMessageResponse responseObject = (ECMPFileExistsMessageResponse)TheResponseMessage;
                responseObject.Response.Request = Request as FileExistsRequest;

                Response = responseObject.Response;
            }
            else if (TheResponseMessage is ECMPFileInfoMessageResponse)
            {
                ECMPFileInfoMessageResponse responseObject = (ECMPFileInfoMessageResponse)TheResponseMessage;
                responseObject.Response.Request = Request as FileInfoRequest;

                Response = responseObject.Response;
            }
            else
            {
                // File open, read and close replies are matched last. These are the replies
                // produced when callers send those file commands directly rather than through the
                // file helpers.
                if (TheResponseMessage is ECMPFileOpenMessageResponse)
                {
                    var responseObject = TheResponseMessage as ECMPFileOpenMessageResponse;
                    responseObject.Response.Request = Request as ECMPFileOpenRequest;
                    Response = responseObject.Response;
                }
                else if (TheResponseMessage is ECMPFileReadMessageResponse)
                {
                    var responseObject = TheResponseMessage as ECMPFileReadMessageResponse;
                    responseObject.Response.Request = Request as ECMPFileReadRequest;
                    Response = responseObject.Response;
                }
                else if (TheResponseMessage is ECMPFileCloseMessageResponse)
                {
                    var responseObject = TheResponseMessage as ECMPFileCloseMessageResponse;
                    responseObject.Response.Request = Request as ECMPFileCloseRequest;
                    Response = responseObject.Response;
                }
                else
                {
                    Response = null;
                    ResponseStatus = T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE;
                }
            }

            // Only a recognised reply gets the timestamp; the null-response path has nothing to
            // stamp.
            if (Response != null)
            {
                Response.TimeStamp = TheResponseMessage.TimeStamp;
            }
        }

        /// <summary>
        /// Returns false when the request has no listener, in which case the result is dropped.
        /// Otherwise it delivers the response and status together to that listener.
        /// </summary>
        private static bool SendResponseNotification(MessageQueueRequest Request, ECMPUserResponse Response, T_RESPONSE_STATUS Status)
        {
            if (Request.NotificationInterface == null)
            {
                return false;
            }

            var busResponse = new MessageQueueResponse();
            busResponse.Response = Response;
            busResponse.Status = Status;

            Request.NotificationInterface.HandleMessageQueueResponse(Request, busResponse);

            return true;
        }

        /// <summary>
        /// Sleeps for the message's own post-transmit delay. Only ProcessRequest calls this, so the
        /// exchanges inside file and tunnel helpers get no such pause.
        /// </summary>
        private static void DelayPostMessage(ECMPMessageRequestBase req)
        {
            if (req != null)
            {
                int wait = req.PostTxDelayMs();
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        /// <summary>
        /// Carries out one user request, either through HandleCompoundRequests or as one message
        /// sent and awaited here. It returns false only for a null request, a message that could
        /// not be built, a listener cancel or a transmit failure. True does not mean success;
        /// ResponseStatus carries the outcome.
        /// </summary>
        private bool ProcessRequest(CommsAddress Address
            , ECMPUserRequest Request
            , IMessageTransceiveNotification transceiveNotification
            , out ECMPUserResponse Response
            , out T_RESPONSE_STATUS ResponseStatus)
        {
            var retVal = true;
            Response = null;
            ResponseStatus = T_RESPONSE_STATUS.FAILED_UNRECOGNISED_TRANSMIT_REQUEST;

            // did the thingy even give us a request??
            if (Request == null)
            {
                retVal = false;
            }
            else if (!this.HandleCompoundRequests(Address, Request, transceiveNotification, out Response, out ResponseStatus))
            {
                //Create the message
                var message = ConstructMessage(Request);

                // Since this message has all the header options etc
                // we can hand this over to the notification system
                HeaderOptions headerOptions = null;

                // The same header options object goes to the listener and then to Transmit, so
                // changes the listener makes to it reach the sent frame.
                if (transceiveNotification != null && transceiveNotification.NotifyOnTransmitAndReceive)
                {
                    headerOptions = new HeaderOptions();

                    MessageTransmissionEventArgs args = new MessageTransmissionEventArgs(Address, message, headerOptions);
                    transceiveNotification.OnMessageTransmit(args);

                    // A cancelled send reports FAILED_CANCELLED. A null message from
                    // ConstructMessage keeps FAILED_UNRECOGNISED_TRANSMIT_REQUEST instead.
                    if (args.Cancel)
                    {
                        message = null;
                        ResponseStatus = T_RESPONSE_STATUS.FAILED_CANCELLED;
                    }
                }

                // We might have been cancelled by the transceive notification event
                if (message == null)
                {
                    retVal = false;
                }
                else
                {
                    //Issue the transmit request
                    if (mEngine.Transmit(Address, message, headerOptions) != T_STATUS.OK)
                    {
                        ResponseStatus = T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;
                        retVal = false;
                    }
                    else
                    {
                        PortServerCommand.T_COMMAND command;
                        ECMPMessageResponseBase responseMessage = null;

                        //Wait for a response,
                        if (mPortCommand.GetCommand(out command, out responseMessage, out ResponseStatus))
                        {
                            //Handle the response
                            HandleResponse(responseMessage, Request, out Response, out ResponseStatus);

                            // The receive notification fires only for a reply that HandleResponse
                            // accepted, and the listener can still mark it invalid.
                            if (responseMessage != null && ResponseStatus == T_RESPONSE_STATUS.OK
                                && transceiveNotification != null && transceiveNotification.NotifyOnTransmitAndReceive)
                            {
                                MessageReceivedEventArgs args = new MessageReceivedEventArgs(Address, responseMessage, responseMessage.HeaderOptions);
                                transceiveNotification.OnMessageReceive(args);

                                if (args.Invalid)
                                {
                                    ResponseStatus = T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE;
                                }
                            }
                        }
                    }

                    // The post-transmit delay runs after any transmit attempt, including a failed
                    // one, so the target gets its pause before the next message.
                    MessageQueue.DelayPostMessage(message);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Worker loop: wait for a signal, then drain the queue until it is empty, handling start,
        /// stop and ordinary requests in arrival order. Returning from this method is the only way
        /// the worker ends, so IsBusy stays true until a StopMessage is processed.
        /// </summary>
        private void mWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // The queue is drained after every wait, whatever ended it, so messages added in
                // the meantime are still picked up.
                mQSemaphore.Wait(50);

                GetMessage(out _currentRequest);

                while (_currentRequest != null)
                {
                    //Engine instruction?
                    if (_currentRequest is StopMessage)
                    {
                        if (mEngine != null)
                        {
                            mWindow.RemoveEngine(mEngine);
                            mEngine.Stop();
                            mEngine.ECMPFail -= new ECMPTxRxLayer.ECMPFailHandler(mEngine_ECMPFail);
                            mEngine.ECMPResponse -= new ECMPTxRxLayer.ECMPResponseHandler(mEngine_ECMPResponse);
                        }

                        ClearMessages();
                        return;
                    }
                    else if (_currentRequest is StartMessage)
                    {
                        // A new engine is created for each StartMessage. The window supplies the
                        // two handle values that each transport start method takes.
                        int handle = 0;
                        int hWnd = 0;
                        mEngine = new ECMPTxRxLayer();

                        mWindow.SetEngine(mEngine, out handle, out hWnd);

                        StartMessage startRequest = _currentRequest as StartMessage;

                        T_STATUS startStatus;
                        if (startRequest.Protocol.Value == Protocol.T_PROTOCOL.ETHERNET)
                        {
                            startStatus = mEngine.StartEthernet(hWnd, handle);
                        }
                        else if (startRequest.Protocol.Value == Protocol.T_PROTOCOL.BLUETOOTH_LE)
                        {
                            startStatus = mEngine.StartBluetoothLE(hWnd, handle);
                        } 
                        else if (startRequest.Protocol.Value == Protocol.T_PROTOCOL.CUSTOM)
                        {
                            ICustomProtocolEngine requestedCustomProtocol = CustomProtocolManager.GetProtocolEngine(startRequest.Protocol.CustomProtocolIdentifier);
                            startStatus = mEngine.StartCustom(hWnd, handle, requestedCustomProtocol);
                        }
                        else
                        {
                            startStatus = mEngine.StartRTU(hWnd, handle, startRequest.Protocol.ComPort, startRequest.Protocol.BaudRate);
                        }

                        // Response and failure events are hooked only when the start succeeds.
                        if (startStatus == T_STATUS.OK)
                        {
                            mEngine.ECMPFail += new ECMPTxRxLayer.ECMPFailHandler(mEngine_ECMPFail);
                            mEngine.ECMPResponse += new ECMPTxRxLayer.ECMPResponseHandler(mEngine_ECMPResponse);
                        }
                    }
                    else if (_currentRequest != null && _currentRequest.Request != null)
                    {
                        //Transmit a message!!

                        ECMPUserResponse Response;
                        T_RESPONSE_STATUS ResponseStatus;

                        ProcessRequest(_currentRequest.Address, _currentRequest.Request, _currentRequest.TxRxNotificationInterface, out Response, out ResponseStatus);
                        SendResponseNotification(_currentRequest, Response, ResponseStatus);
                    }

                    //GetNextMessage
                    GetMessage(out _currentRequest);
                }
            }
        }

        #endregion

        /// <summary>
        /// Matches by reference. Only requests still waiting are found, because GetMessage removes
        /// a request from the list before it is processed.
        /// </summary>
        public MessageQueueRequest FindMessageFromRequest(ECMPUserRequest request)
        {
            lock (mMessages)
            {
                foreach (MessageQueueRequest mess in mMessages)
                {
                    if (mess.Request == request)
                    {
                        return mess;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Append and release happen under the list lock. An exception from Release is swallowed,
        /// so the message stays queued and is picked up on a later wake.
        /// </summary>
        public void AddMessage(MessageQueueRequest TheMessage)
        {
            lock (mMessages)
            {
                mMessages.Add(TheMessage);
                try
                {
                    mQSemaphore.Release(); // tell the worker that we have some new messages for it to process.
                }
                catch (System.Exception)
                {

                }
            }
        }

        public void ClearMessages()
        {
            lock (mMessages)
            {
                mMessages.Clear();
            }
        }

        /// <summary>
        /// Takes from the front, so requests run in the order they were added; null means the queue
        /// is empty.
        /// </summary>
        private void GetMessage(out MessageQueueRequest TheMessage)
        {
            lock (mMessages)
            {
                if (mMessages.Count > 0)
                {
                    TheMessage = mMessages[0];// Use [0] to maintain a queued order (not stack order).

                    mMessages.RemoveAt(0);
                }
                else
                {
                    TheMessage = null;
                }
            }
        }

        /// <summary>
        /// Only queues the start; the engine is created later on the worker. The return value is
        /// the local's initial 0 cast to T_STATUS, because the int passed to StartMessage is copied
        /// and not written back.
        /// </summary>
        public T_STATUS Go(Protocol TheProtocol)
        {
            int lWinError = 0;

            StartMessage startMsg = new StartMessage(TheProtocol, lWinError);
            AddMessage(startMsg);

            return (T_STATUS)lWinError;
        }

        /// <summary>
        /// Discards every pending request and queues a single StopMessage. It signals the worker,
        /// then releases the port command so a worker blocked waiting for a reply returns at once.
        /// With wait, it polls every 50 ms until the worker ends, pumping Windows messages if the
        /// calling thread runs a message loop.
        /// </summary>
        public void Stop(bool wait = false)
        {
            //Clear the message queue
            //and put a message in to stop!
            lock (mMessages)
            {
                mMessages.Clear();
                mMessages.Add(new StopMessage());
            }

            try
            {
                mQSemaphore.Release(); // tell the worker that we have some new messages for it to process.
            }
            catch (Exception)
            {
                // do not care
            }

            // If we're waiting for a response
            // release it so that the Stop happens quickly
            mPortCommand.Release();

            if(wait)
            {
                while (mWorker.IsBusy)
                {
                    System.Threading.Thread.Sleep(50);
                    if (Application.MessageLoop)
                    {
                        Application.DoEvents();
                    }
                } 
            }
        }

        #region event handler
        /// <summary>
        /// Turns engine failures into port commands: timeouts and transmit failures map to their
        /// own commands, and every other failure type becomes CORRUPT.
        /// </summary>
        private void mEngine_ECMPFail(ECMPTxRxLayer sender, ECMPTxRxLayer.T_FAIL_TYPE FailType)
        {
            if (FailType == ECMPTxRxLayer.T_FAIL_TYPE.TIMEOUT)
            {
                mPortCommand.SetCommand(PortServerCommand.T_COMMAND.TIMEOUT, null);
            }
            else if (FailType == ECMPTxRxLayer.T_FAIL_TYPE.FAIL_TO_TRANSMIT)
            {
                mPortCommand.SetCommand(PortServerCommand.T_COMMAND.FAILED_TO_TRANSMIT, null);
            }
            else
            {
                mPortCommand.SetCommand(PortServerCommand.T_COMMAND.CORRUPT, null);
            }
        }

        /// <summary>
        /// Runs when the engine delivers a reply; posting it wakes the worker waiting in
        /// GetCommand.
        /// </summary>
        private void mEngine_ECMPResponse(ECMPTxRxLayer sender, ECMPMessageResponseBase Response)
        {
            mPortCommand.SetCommand(PortServerCommand.T_COMMAND.MESSAGE, Response);
        }
        #endregion

        /// <summary>
        /// Cancels only when the request now being processed belongs to this user, compared by
        /// reference. Copying the field first keeps the null check and the comparison on the same
        /// request. The flag takes effect at the next chunk boundary of a read or write.
        /// </summary>
        public void CancelFileTransfer(ICommsUser user)
        {
            var message = _currentRequest;
            if (message != null
                && (message.CommsUser == user))
            {
                this._cancelTransfer = true;
            }
        }

        /// <summary>
        /// Returns the payload bytes that fit in one message after header, request overhead and,
        /// for non-IP links, 2 checksum bytes. The target's buffer size is used if it is at least
        /// the lower limit; otherwise the user limit or the engine default is used. Bluetooth LE
        /// replaces the user limit with the engine's LE limit. The result is capped by the
        /// configured transmit size and rounded down to a multiple of 4.
        /// </summary>
        internal int GetMaxTransmitBufferSizeForCurrentRequest(CommsAddress address, int messageRequestBytes, int overridingMaxBufferSize = 0, bool clampOverride = false)
        {
            // for file reading/writing, we want to make use of the maximum buffer for the transport protocol in use

            // account for the header length
            messageRequestBytes += ECMPTxRxLayer.GetHeaderLength(address, null);

            int result;
            var userLimit = this._currentRequest?.CommsUser?.MaxTransmitBufferSizeBytes ?? 0;

            // IP already has a built in checksum so we do not need the additional 2 bytes for Manchester
            if (!address.IsIPAddress)
            {
                messageRequestBytes += 2;
            }

            if (address.IsBluetoothAddress)
            {
                userLimit = mEngine.MaxTransmitBufferBluetoothLE;
            }

            if (overridingMaxBufferSize >= ECMPTxRxLayer.MaxTransmitBufferSizeLowerLimit)
            {
                // Example: a target size of 1024 with 22 bytes of overhead gives 1002. With
                // clamping and a user limit of 512 that becomes 512, because here the user limit
                // caps the payload directly.
                result = overridingMaxBufferSize - messageRequestBytes;

                // if we're clamping the result to a user value, OR that user value has been set by programatic means
                if (clampOverride
                    && userLimit > 0
                    && result > userLimit)
                {
                    result = userLimit;
                }
            }
            else if (userLimit > 0)
            {
                // Here the user limit is treated as the whole message size, so the overhead is
                // subtracted from it.
                result = userLimit - messageRequestBytes;
            }
            else
            {
                result = ECMPTxRxLayer.MaxTransmitBuffer - messageRequestBytes;
            }

            // The configured cap applies last, after every other source.
            if (result > _maxTransmitBufferSizeBytes)
            {
                result = _maxTransmitBufferSizeBytes;
            }

            // can only read/write files in quad byte lengths (the ECMPFileWriteMessage.ctor enforces this too)
            return (result & 0xFFFC);
        }

        /// <summary>
        /// One typed exchange for the helpers in this class. It raises transmit and receive
        /// notifications through the current request's listener, transmits, waits on the port
        /// command, and casts the reply to T. A reply of another type counts as missing. It reads
        /// _currentRequest, so it is meant to run while the worker is processing a request.
        /// </summary>
        internal T_RESPONSE_STATUS TransmitAndGetResponse<T>(CommsAddress address, ECMPMessageRequestBase message, out T response) where T : ECMPMessageResponseBase
        {
            PortServerCommand.T_COMMAND command;
            T_RESPONSE_STATUS responseStatus;
            ECMPMessageResponseBase responseMessageBase;
            HeaderOptions headerOptions = null;
            response = null;

            IMessageTransceiveNotification notificationInterface = this._currentRequest.TxRxNotificationInterface;

            bool raiseNotification = notificationInterface?.NotifyOnTransmitAndReceive == true;

            if (raiseNotification)
            {
                headerOptions = new HeaderOptions();

                MessageTransmissionEventArgs args = new MessageTransmissionEventArgs(address, message, headerOptions);
                notificationInterface.OnMessageTransmit(args);

                if (args.Cancel)
                {
                    // A listener cancel returns before anything is transmitted.
                    return T_RESPONSE_STATUS.FAILED_CANCELLED;
                }
            }

            //Issue the transmit request
            if (this.mEngine.Transmit(address, message, headerOptions) != T_STATUS.OK)
            {
                return T_RESPONSE_STATUS.FAILED_TO_TRANSMIT;
            }

            //Wait for a response,
            if (this.mPortCommand.GetCommand(out command, out responseMessageBase, out responseStatus))
            {
                // A reply of another type becomes null here, which the return below reports as
                // FAILED_UNEXPECTED_RESPONSE.
                response = responseMessageBase as T;
            }

            if (response != null
                && responseStatus == T_RESPONSE_STATUS.OK
                && raiseNotification)
            {
                MessageReceivedEventArgs args = new MessageReceivedEventArgs(address, responseMessageBase, responseMessageBase.HeaderOptions);
                notificationInterface.OnMessageReceive(args);

                if (args.Invalid)
                {
                    responseStatus = T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE;
                }
            }

            // An OK result always comes with a non-null response, which callers rely on. Example:
            // a timeout with no reply returns RESPONSE_TIMED_OUT, and an OK wait that delivered a
            // reply of the wrong type returns FAILED_UNEXPECTED_RESPONSE.
            return response != null
                ? responseStatus
                : responseStatus == T_RESPONSE_STATUS.OK ? T_RESPONSE_STATUS.FAILED_UNEXPECTED_RESPONSE : responseStatus;
        }
    }
}
