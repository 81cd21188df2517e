/*
 * Streams samples from the drive's scope file over an asynchronous comms user. SetupScope writes
 * the channel setup bytes to the scope file and subscribes to the user's Response event. The
 * handler then chains write, open and repeated 328-byte reads: the first read is parsed as the
 * response header, and each later read is parsed as timestamped records that are passed to the
 * handler interface. Errors and the final close both go through IndicateStreamingError, which
 * tidies up and reports a status. _user is set to null when streaming ends, so it shows whether a
 * stream is active.
 */
namespace FenveZa.CommsServer
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Connection;

    public class Scope01Handler : IDisposable
    {
        public const string ScopeFileName = "/scope/01";

        /// <summary>
        /// _user is the active subscriber and is cleared when streaming stops. _ownerUser keeps the
        /// constructor's user so that SetupScope can start again afterwards.
        /// </summary>
        private ASynchronousCommsUser _user;
        private readonly ASynchronousCommsUser _ownerUser;
        private Scope01SetupData _setupData;
        private Scope01ResponseHeader _responseHeader;
        /// <summary>
        /// The value -1 means no file is open. TidyUp checks it to choose between unsubscribing at
        /// once and sending a file close first.
        /// </summary>
        private int _fileHandle = NO_FILE_OPEN_HANDLE;
        private const int NO_FILE_OPEN_HANDLE = -1;
        private IScope01Handler _handlerInterface;
        private CommsAddress _address;
        /// <summary>
        /// Together with _previousDataTimeMs, this carries the timestamp across reads so that
        /// record times accumulate. Both are reset when a new response header is parsed.
        /// </summary>
        private int _previousScopeRecordTimestamp250usCounts;
        private double _previousDataTimeMs;

        public Scope01Handler(ASynchronousCommsUser user, IScope01Handler handlerInterface)
        {
            this._user = user;
            this._ownerUser = user;
            this._setupData = new Scope01SetupData();
            this._responseHeader = null;
            this._handlerInterface = handlerInterface;
        }

        public int SampleRate
        {
            get
            {
                return _setupData.SampleRate;
            }
            set
            {
                // A negative rate is ignored without any error.
                if (value >= 0)
                {
                    _setupData.SampleRate = value;
                }
            }
        }

        public int AnalogueChannelCount
        {
            get
            {
                return _setupData.AnalogueChannelCount;
            }
        }

        public int DigitalChannelCount
        {
            get
            {
                return _setupData.DigitalChannelCount;
            }
        }

        public Scope01SetupData SetupData { get { return this._setupData; } }

        public Scope01ResponseHeader ResponseHeader { get { return this._responseHeader; } }

        public CommsAddress Address { get { return _address; } }

        public bool AddAnalogueChannel(int slot, int menu, int param, Scope01ChannelDefinition.T_DATA_SIZE requiredDataSize, int maximum)
        {
            return _setupData.AddAnalogueChannel(slot, menu, param, requiredDataSize, maximum);
        }

        public bool AddDigitalChannel(int slot, int menu, int param)
        {
            return _setupData.AddDigitalChannel(slot, menu, param);
        }

        /// <summary>
        /// Returns FAILED_NOT_REGISTERED without touching any state if no handler interface was
        /// given. Only the file write is sent from here, and every later step is driven by
        /// responses. The returned status therefore only covers queuing the write.
        /// </summary>
        public T_STATUS SetupScope(CommsAddress address)
        {
            T_STATUS status;

            if (this._handlerInterface == null)
            {
                return T_STATUS.FAILED_NOT_REGISTERED;
            }

            _address = address;

            FileWriteBytesMessageRequest request;
            request = new FileWriteBytesMessageRequest();
            request.Bytes = _setupData.ToBytes();
            request.TargetFileName = ScopeFileName;

            // the response header describes the form of the records to be read from the scope
            _responseHeader = null;

            // Reattaches the original user in case an earlier stream cleared _user.
            this._user = this._ownerUser;
            // The handler is removed before it is added, so repeated SetupScope calls never
            // subscribe it twice; removing a delegate that is not subscribed has no effect.
            this._user.Response -= new ASynchronousCommsUser.ResponseHandler(_user_Response);
            this._user.Response += new ASynchronousCommsUser.ResponseHandler(_user_Response);

            status = _user.FileWriteBytes(address, request);

            return status;
        }

        /// <summary>
        /// Empty reads are ignored. The first non-empty read after the open is taken as the
        /// response header. Each later read must be a whole multiple of the record size: with
        /// 10-byte records, 30 bytes give three records, while 25 bytes raise an error and deliver
        /// nothing.
        /// </summary>
        private void ProcessScopeBytes(byte[] bytesRead)
        {
            if (bytesRead == null || bytesRead.Length == 0)
            {
                return;
            }
            if (_responseHeader == null)
            {
                // If the header cannot be parsed, the error is reported, but the timestamp state
                // below is still reset.
                _responseHeader = Scope01ResponseHeader.CreateFrom(bytesRead, 0, bytesRead.Length);
                if (_responseHeader == null)
                {
                    IndicateStreamingError(T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE);
                }
                _previousDataTimeMs = 0;
                _previousScopeRecordTimestamp250usCounts = 0;
            }
            else
            {
                int from = 0;
                int length = bytesRead.Length;
                if (bytesRead.Length == 0 || bytesRead.Length < _responseHeader.NumberOfBytesInScopeRecord || (bytesRead.Length % _responseHeader.NumberOfBytesInScopeRecord) != 0)
                {
                    IndicateStreamingError(T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE);
                    return;
                }
                List<Scope01Record> scopeRecords = new List<Scope01Record>();
                List<double> recordTimes = new List<double>();
                // length counts down by one record size on each pass, while
                // Scope01Record.CreateFrom moves from forward.
                while (length > 0 && from + length <= bytesRead.Length)
                {
                    Scope01Record scopeRecord = Scope01Record.CreateFrom(_responseHeader, bytesRead, ref from, length);
                    if (scopeRecord == null)
                    {
                        IndicateStreamingError(T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE);
                    }
                    else
                    {
                        int timestamp = scopeRecord.Timestamp;
                        int timeElapsed250usCounts = 0;
                        // Timestamps count in 250 µs steps and wrap around. For example, a
                        // previous value of 65530 followed by 4 gives 65535 - 65530 + 4 = 9
                        // counts, which is 2.25 ms. A rise from 100 to 140 gives 40 counts, which
                        // is 10 ms. An equal timestamp is counted as a full 65535-count wrap.
                        if (timestamp <= _previousScopeRecordTimestamp250usCounts)
                        {
                            timeElapsed250usCounts = 65535 - _previousScopeRecordTimestamp250usCounts + timestamp;
                        }
                        else
                        {
                            timeElapsed250usCounts = timestamp - _previousScopeRecordTimestamp250usCounts;
                        }
                        double timeElapsedMs = timeElapsed250usCounts / 4.0;
                        double dataTimeMs = _previousDataTimeMs + timeElapsedMs;
                        _previousDataTimeMs = dataTimeMs;
                        _previousScopeRecordTimestamp250usCounts = timestamp;
                        scopeRecords.Add(scopeRecord);
                        recordTimes.Add(dataTimeMs);
                    }
                    length -= _responseHeader.NumberOfBytesInScopeRecord;
                }
                // The whole batch from one read is delivered in a single call. Any record that
                // failed to decode is missing from both lists.
                if (_handlerInterface != null)
                {
                    this._handlerInterface.ScopeRecord(this, scopeRecords, recordTimes);
                }
            }
        }

        /// <summary>
        /// Events raised by any other user are ignored. Once streaming has ended and _user is null,
        /// every event is ignored.
        /// </summary>
        void _user_Response(ASynchronousCommsUser User, object TheResponseData, T_RESPONSE_STATUS status)
        {
            if (User != this._user)
            {
                return;
            }
            if (TheResponseData is FileWriteBytesMessageResponse)
            {
                // After a successful write, the header is cleared so that the first read is parsed
                // as a new header, and the scope file is opened for reading. A failed transmit is
                // turned into FAILED_INVALID_REQUEST.
                if (status == T_RESPONSE_STATUS.OK)
                {
                    // reset response header ready to receive a response
                    _responseHeader = null;
                    ECMPFileOpenRequest request = new ECMPFileOpenRequest(T_FILE_MODE.READ, ScopeFileName);
                    MessageQueueRequest queueRequest = new MessageQueueRequest(_address, request, _user, null);
                    T_STATUS transmitStatus = _user.Transmit(queueRequest);
                    if (transmitStatus != T_STATUS.OK)
                    {
                        // somehow failed to transmit
                        status = T_RESPONSE_STATUS.FAILED_INVALID_REQUEST; 
                    }
                }
                if (status != T_RESPONSE_STATUS.OK)
                {
                    IndicateStreamingError(status);
                }
            }
            else if (TheResponseData is ECMPFileOpenResponse)
            {
                ECMPFileOpenResponse response = TheResponseData as ECMPFileOpenResponse;
                if (response.OK)
                {
                    // The handle is stored before the first read is sent, so TidyUp can close the
                    // file if anything fails from here on.
                    this._fileHandle = response.FileHandle;
                    ECMPFileReadRequest request = ECMPFileReadRequest.CreateFileRead(_fileHandle, 328);
                    MessageQueueRequest queueRequest = new MessageQueueRequest(_address, request, _user , null);
                    T_STATUS transmitStatus = _user.Transmit(queueRequest);
                    if (transmitStatus != T_STATUS.OK)
                    {
                        // somehow failed to transmit
                        status = T_RESPONSE_STATUS.FAILED_INVALID_REQUEST; 
                    }
                }
                else
                {
                    status = T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED;
                }
                if (status != T_RESPONSE_STATUS.OK)
                {
                    IndicateStreamingError(status);
                }
            }
            else if (TheResponseData is ECMPFileReadResponse)
            {
                ECMPFileReadResponse response = TheResponseData as ECMPFileReadResponse;
                if (response.OK)
                {
                    // Each successful read is processed and then another read of the same size is
                    // requested. This keeps the stream running until an error or a close ends it.
                    this.ProcessScopeBytes(response.BytesRead);
                    
                    // _user can be null here if processing reported an error and the file close
                    // could not be transmitted.
                    if (_user != null)
                    {
                        ECMPFileReadRequest request = ECMPFileReadRequest.CreateFileRead(_fileHandle, 328);
                        MessageQueueRequest queueRequest = new MessageQueueRequest(_address, request,  _user, null);
                        T_STATUS transmitStatus = _user.Transmit(queueRequest);
                        if (transmitStatus != T_STATUS.OK)
                        {
                            // somehow failed to transmit
                            status = T_RESPONSE_STATUS.FAILED_INVALID_REQUEST;
                        }
                    }
                    else
                    {
                        status = T_RESPONSE_STATUS.FAILED_INVALID_REQUEST;
                    }
                }
                else
                {
                    status = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
                }
                if (status != T_RESPONSE_STATUS.OK)
                {
                    IndicateStreamingError(status);
                }
            }
            else if (TheResponseData is ECMPFileCloseResponse)
            {
                // The close has completed, so the handler unsubscribes and clears the user and the
                // handle. It then reports OK_CLOSED, and the TidyUp inside that call does nothing
                // because _user is already null.
                this._user.Response -= new ASynchronousCommsUser.ResponseHandler(_user_Response);
                this._user = null;
                _fileHandle = NO_FILE_OPEN_HANDLE;
                IndicateStreamingError(T_RESPONSE_STATUS.OK_CLOSED);
            }
        }

        /// <summary>
        /// Also used for the normal OK_CLOSED outcome. TidyUp runs before the handler interface
        /// hears the status.
        /// </summary>
        private void IndicateStreamingError(T_RESPONSE_STATUS status)
        {
            TidyUp();
            if (this._handlerInterface != null)
            {
                _handlerInterface.StreamStatus(this, status);
            }
        }

        /// <summary>
        /// With no file open, TidyUp unsubscribes at once. With a file open, it sends a close and
        /// stays subscribed so that the close response can finish the shutdown. If the close cannot
        /// be transmitted, it finishes locally and reports OK_CLOSED. With _user already null it
        /// does nothing, so calling it again is harmless.
        /// </summary>
        public void TidyUp()
        {
            if (_user != null)
            {
                if (_fileHandle == NO_FILE_OPEN_HANDLE)
                {
                    _user.Response -= new ASynchronousCommsUser.ResponseHandler(_user_Response);
                    this._user = null;
                }
                else
                {
                    ECMPFileCloseRequest fileClose = ECMPFileCloseRequest.CreateFileClose(_fileHandle, 0, 0);
                    MessageQueueRequest queueRequest = new MessageQueueRequest(_address, fileClose,  _user, null);
                    T_STATUS transmitStatus = this._user.Transmit(queueRequest);
                    if (transmitStatus != T_STATUS.OK)
                    {
                        // somehow failed to transmit a close
                        // so indicate that we're finished
                        _user.Response -= new ASynchronousCommsUser.ResponseHandler(_user_Response);
                        this._user = null;
                        _fileHandle = NO_FILE_OPEN_HANDLE;
                        IndicateStreamingError(T_RESPONSE_STATUS.OK_CLOSED);
                    }
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing runs the same shutdown as TidyUp, which may leave a file close still pending.
        /// </summary>
        public void Dispose()
        {
            TidyUp();
        }

        #endregion
    }
}
