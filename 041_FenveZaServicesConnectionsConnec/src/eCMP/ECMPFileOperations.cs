using System;
using FenveZa.Connection;
using FenveZa.CommsServer;

namespace FenveZa.Services.Connections.ConnectionManager.eCMP
{
    /// <summary>
    ///   Implementation of file operations via eCMP protocol
    /// </summary>
    internal sealed partial class ECMPFileOperations : ICommsFileOperations, IDisposable
    {
        private ConnectionSettings _settings;
        private ASynchronousCommsUser _aSyncUser;
        private DateTime _onlineTime;
        private bool _active;
        private bool _restoreTimeouts;
        private CommsAddress _address;
        private bool? _useNativeFileExists;

        /// <summary>
        ///   Provides communications timeout settings that can be modified and restored back to the originals after
        ///   use
        /// </summary>
        private CommunicationsTimeouts _savedCommsTimeouts;

        /// <summary>
        ///   Initializes a new instance of the <see cref="ECMPFileOperations" /> class.
        /// </summary>
        public ECMPFileOperations(ConnectionSettings settings)
        {
            _settings = settings;
            _address = settings.Address;
        }

        /// <summary>
        ///   Occurs when file transfer progress changed
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> FileTransferProgressChanged;

        /// <summary>
        ///   Occurs when file transfer complete
        /// </summary>
        public event EventHandler<TransferCompleteEventArgs> FileTransferComplete;


        /// <summary>
        ///   Reads the specified file from the target
        /// </summary>
        /// <param name="sourceFile">  The source file. </param>
        /// <param name="destinationFile"> The destination file. </param>
        /// <param name="options"> Options for controlling the file read/write operation. </param>
        /// <returns> <c>True</c> if file transfer operation successful. </returns>
        public bool ReadFile(string sourceFile, string destinationFile, FileReadWriteOptions options)
        {
            // Only one transfer runs at a time: once a connection exists, every further read or
            // write returns false until Cleanup runs, on the response, a refused request or Dispose.
            if (_active) return false;
            // The source file is passed, but with writing false it never gets the longer
            // programming timeouts.
            EstablishAsyncConnection(options, false, sourceFile);

            var fileReadRequest = new FileReadDiskMessageRequest
            {
                TargetFileName = sourceFile,
                DiskFileName = destinationFile
            };

            // A true result means only that the request was queued (RUN_OK). The file content and
            // the final outcome arrive later through the comms events.
            return Issued(_aSyncUser.FileReadDisk(_address, fileReadRequest));
        }

        /// <summary>
        ///   Starts a file read operation
        /// </summary>
        /// <param name="sourceFile"> The source file to be read. </param>
        /// <param name="options">  Options for controlling the file read operation. </param>
        /// <returns>  <c>True</c> if file transfer operation successful. </returns>
        /// <remarks>  The content of the file will be available via the <see cref="FileTransferComplete"/> event. </remarks>
        public bool ReadFileBytes(string sourceFile, FileReadWriteOptions options)
        {
            if (_active) return false;
            EstablishAsyncConnection(options, false, sourceFile);

            var fileReadRequest = new FileReadBytesMessageRequest
            {
                TargetFileName = sourceFile
            };

            // The bytes read are not returned here. Callers get them from the FileTransferComplete
            // event, as the remarks say.
            return Issued(_aSyncUser.FileReadBytes(_address, fileReadRequest));
        }

        /// <summary>
        ///   Writes the specified file to the target.
        /// </summary>
        /// <param name="sourceFile">  The source file to be transferred. </param>
        /// <param name="destinationFile"> The name of the file on the target. </param>
        /// <param name="options"> The options for controlling the file read/write operation. </param>
        /// <returns> <c>True</c> if the file operation starts successfully </returns>
        public bool WriteFile(string sourceFile, string destinationFile, FileReadWriteOptions options)
        {
            if (_active) return false;
            // The destination name decides whether the firmware programming timeouts apply, so it
            // must be the path on the target and not the local one.
            EstablishAsyncConnection(options, true, destinationFile);

            // Any positive WriteBufferSize selects the one-parameter write mode. The same size
            // also caps the transmit buffer in EstablishAsyncConnection, so the two must agree.
            var writeOptions = options != null && options.WriteBufferSize > 0
                ? FileWriteOptions.UseOneParameterFileWrite
                : FileWriteOptions.None;

            var fileWriteRequest = new FileWriteDiskMessageRequest(sourceFile, destinationFile, writeOptions);

            return Issued(_aSyncUser.FileWriteDisk(_address, fileWriteRequest));
        }

        /// <summary>
        ///   Writes the specified buffer to the target as a file of the given name.
        /// </summary>
        /// <param name="sourceBuffer">  The buffer containing the data to be transferred. </param>
        /// <param name="numberOfBytes">  The number of bytes of data contained within the buffer. </param>
        /// <param name="destinationFile"> The name of the file on the target. </param>
        /// <param name="options"> Options for controlling the file read/write operation. </param>
        /// <returns> <c>True</c> if the file operation starts successfully </returns>
        /// <remarks> Take care that the size of the buffer and the low-level comms write options <see cref="FileWriteOptions"/>
        /// are compatible. </remarks>
        public bool WriteFileBytes(byte[] sourceBuffer, int numberOfBytes, string destinationFile, 
            FileReadWriteOptions options)
        {
            if (_active) return false;
            EstablishAsyncConnection(options, true, destinationFile);

            // Same rule as WriteFile: a positive buffer size switches to one-parameter writes.
            // Only the first numberOfBytes of sourceBuffer are sent.
            var writeOptions = options != null && options.WriteBufferSize > 0
                ? FileWriteOptions.UseOneParameterFileWrite
                : FileWriteOptions.None;

            var bytesToSend = sourceBuffer;
            if (sourceBuffer != null && numberOfBytes >= 0 && numberOfBytes < sourceBuffer.Length)
            {
                bytesToSend = new byte[numberOfBytes];
                Array.Copy(sourceBuffer, bytesToSend, numberOfBytes);
            }

            var fileWriteRequest = new FileWriteBytesMessageRequest(bytesToSend, destinationFile, writeOptions);

            return Issued(_aSyncUser.FileWriteBytes(_address, fileWriteRequest));
        }

        /// <summary>
        ///   Returns whether the specified file exists on the target.
        /// </summary>
        /// <param name="file">  The file. </param>
        /// <returns>  <c>True</c> if the file exists otherwise <c>False</c>. </returns>
        public bool FileExists(string file)
        {
            // Find out if we should use the native file exists command or the FileReadAttributes command 
            if (!_useNativeFileExists.HasValue)
            {
                // Default to not using the native command
                _useNativeFileExists = false;

                // Use an eCMP interrogate request to see if the remote controller supports the UseFileExistsCommand
                var newRequest = new ECMPInterrogateRequest(InterrogateItemType.DeviceInformation, new byte[] { 42 });
                // This probe uses its own synchronous protocol object and ignores _active, so it
                // can run while an async transfer is open.
                var response = SyncCommsTasks.Instance.GetRequestResponse(ConnectionHelpers.CreateProtocolObject(_settings), _address, newRequest);
                // If the interrogate fails or returns another response type, the default of false
                // stays cached and the probe is never retried for this instance.
                if ((response.Item1 == T_RESPONSE_STATUS.OK) && (response.Item2 is ECMPInterrogateResponse deviceResponse))
                {
                    // Native support is used only when exactly one item comes back with support
                    // code 0x01. Anything else falls back to the attribute-based check.
                    _useNativeFileExists = deviceResponse.Items.Length == 1 && deviceResponse.Items[0].SupportCode == 0x01;
                }
            }

            // Create the request with the appropriate command decision
            var request = new FileExistsRequest(file) { UseFileExistsCommand = _useNativeFileExists.Value };

            // Send the request and return the response, on any failure return "file not exists"
            var response1 = SyncCommsTasks.Instance.GetRequestResponse(ConnectionHelpers.CreateProtocolObject(_settings), _address, request);
            // A failed request and a response of an unexpected type both count as the file being
            // absent, so callers cannot tell the two apart.
            if (response1.Item1 == T_RESPONSE_STATUS.OK)
            {
                if (response1.Item2 is FileExistsResponse existsResponse) return existsResponse.Exists;
            }
            return false;
        }

        /// <summary>
        ///   Deletes the specified file from the target.
        /// </summary>
        /// <param name="file">  The file to delete. </param>
        /// <returns> Returns a <c>Boolean</c> result from the file delete operation. </returns>
        public bool DeleteFile(string file)
        {
            if (_active) return false;
            // Passing writing true means a delete under /fw, /sys/ or /power also switches to
            // programming timeouts.
            EstablishAsyncConnection(null, true, file);

            var fileDeleteRequest = new FileDeleteMessageRequest
            {
                TargetFileName = file
            };

            return _aSyncUser.FileDelete(_address, fileDeleteRequest) == T_STATUS.RUN_OK;
        }

        /// <summary>
        ///   Determines whether the specified file is in write-only mode.
        /// </summary>
        /// <param name="file">  The file. </param>
        /// <returns>  <c>True</c> if the file is in a write-only mode, otherwise <c>False</c>. </returns>
        public bool IsFileWriteOnly(string file)
        {
            var fileWriteOnlyCheckRequest = new FileIsWriteOnlyCheckMessageRequest(file);

            // Like FileExists, the check waits for the target's answer on its own synchronous
            // protocol object; a failed request counts as not write-only.
            var response = SyncCommsTasks.Instance.GetRequestResponse(ConnectionHelpers.CreateProtocolObject(_settings), _address, fileWriteOnlyCheckRequest);
            return response.Item1 == T_RESPONSE_STATUS.OK && response.Item2 is FileIsWriteOnlyCheckMessageResponse writeOnlyResponse && writeOnlyResponse.FileIsWriteOnly;
        }

        /// <summary>
        ///   Cancels the transfer.
        /// </summary>
        /// <returns>  A <c>Boolean</c> value. </returns>
        public bool CancelTransfer()
        {
            // Always returns false, even after the cancel has been requested. The guard only
            // avoids calling into a null _aSyncUser.
            if (!_active) return false;
            _aSyncUser.CancelTransfer();
            return false;
        }

        /// <summary>
        /// Establish a comms connection for file operations
        /// </summary>
        /// <param name="options"></param>
        /// <param name="writing">Have the intention to write the file</param>
        /// <param name="filename">Optional filename - used to allow a programmer user for specific file writes (firmware/system drive)</param>
        private void EstablishAsyncConnection(FileReadWriteOptions options, bool writing, string filename = null)
        {
            // The first connection is reused for every later call, so its timeouts and buffer size
            // come from the first call's options and filename.
            if (_aSyncUser != null) return;

            _aSyncUser = new ASynchronousCommsUser();
            _aSyncUser.Go(ConnectionHelpers.CreateProtocolObject(_settings));
            _aSyncUser.FileTransferProgressChanged += OnCommsFileTransferProgressChanged;
            _aSyncUser.Response += OnCommsResponse;
            // _active is set before the timeouts are adjusted, so even if SetTimeouts fails the
            // instance still counts as busy.
            _onlineTime = DateTime.Now;
            _active = true;

            // The timeouts are global and static to ASynchronousCommsUser. This instance changes
            // them for every user until Cleanup restores the saved copy.
            var timeouts = ASynchronousCommsUser.Timeouts();
            _savedCommsTimeouts = timeouts;
            var restoreTimeouts = false;

            // Files writes to firmware must be a programmer type with longer timeouts
            if (RequiresProgrammingTimeouts(writing, filename))
            {
                // Programming timeouts replace the defaults before the options are checked, so
                // options can only raise them further.
                timeouts = CommunicationsTimeouts.ForProgramming;
                restoreTimeouts = true;
            }

            // If there are populated file options, then we need to check if we should modify the timeouts
            if (options != null)
            {
                // A zero or negative size leaves the comms default buffer size unchanged.
                if (options.WriteBufferSize > 0)
                {
                    _aSyncUser.MaxTransmitBufferSizeBytes = options.WriteBufferSize;
                }

                // If we've been given a non-standard timeout greater then we must return back to normal
                var timeout = options.Timeout;
                // Each file timeout is raised only when options.Timeout is bigger, and none is
                // ever lowered. For example, a timeout of 30000 with a read timeout of 10000 and a
                // write timeout of 60000 raises only the read timeout to 30000.
                if ((timeout > timeouts.FileCreateTimeout) ||
                    (timeout > timeouts.FileCloseTimeout) ||
                    (timeout > timeouts.FileWriteTimeout) ||
                    (timeout > timeouts.FileReadTimeout)
                    )
                {
                    // A copy is taken so that the saved originals in _savedCommsTimeouts are not
                    // changed.
                    timeouts = new CommunicationsTimeouts(timeouts)
                    {
                        FileCreateTimeout = timeout > timeouts.FileCreateTimeout ? timeout : timeouts.FileCreateTimeout,
                        FileCloseTimeout = timeout > timeouts.FileCloseTimeout ? timeout : timeouts.FileCloseTimeout,
                        FileWriteTimeout = timeout > timeouts.FileWriteTimeout ? timeout : timeouts.FileWriteTimeout,
                        FileReadTimeout = timeout > timeouts.FileReadTimeout ? timeout : timeouts.FileReadTimeout,
                    };

                    // Make sure we modify the PostWriteDelay if necessary
                    if (options.PostWriteDelay > 0)
                    {
                        // Here PostFileWriteTimeout is set on the copy that was just created,
                        // never on the shared defaults.
                        timeouts.PostFileWriteTimeout = options.PostWriteDelay;
                    }

                    restoreTimeouts = true;
                }
                else if (options.PostWriteDelay > 0)
                {
                    // Make sure we modify the PostWriteDelay even if the standard timeout framework hand't been modified
                    timeouts = new CommunicationsTimeouts(timeouts) {PostFileWriteTimeout = options.PostWriteDelay};
                    restoreTimeouts = true;
                }
            }

            // If any of the timeouts are out of the standard range then let's modify them
            if (restoreTimeouts)
            {
                // SetTimeouts runs only when something changed. _restoreTimeouts records this so
                // Cleanup knows it must put the originals back.
                ASynchronousCommsUser.SetTimeouts(timeouts);
                _restoreTimeouts = true;
            }
        }

        /// <summary>
        /// A read or write request the comms user refuses gets no response, so the link is released here.
        /// </summary>
        private bool Issued(T_STATUS status)
        {
            if (status == T_STATUS.RUN_OK) return true;
            Cleanup();
            return false;
        }

        /// <summary>
        /// Cleanup and release comms handles (restoring comms timeouts if they have been modified).
        /// </summary>
        private void Cleanup()
        {
            if (_aSyncUser != null)
            {
                // Handlers are detached before Stop, so no progress or response events reach this
                // instance during shutdown.
                _aSyncUser.Response -= OnCommsResponse;
                _aSyncUser.FileTransferProgressChanged -= OnCommsFileTransferProgressChanged;
                _aSyncUser.Stop();
                _aSyncUser.Dispose();
                _aSyncUser = null;
                _active = false;

                // The flag is cleared before the restore so that a second Cleanup cannot restore
                // twice. Once _aSyncUser is null, the outer check already skips everything.
                if (_restoreTimeouts)
                {
                    _restoreTimeouts = false;
                    ASynchronousCommsUser.SetTimeouts(_savedCommsTimeouts);
                }
            }
        }

        /// <summary>
        /// Determine whether we need to modify the standard communications timeouts for an impending write operation
        /// </summary>
        /// <param name="writing">Is this a write file operation (true)</param>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool RequiresProgrammingTimeouts(bool writing, string file)
        {
            // The match is case-sensitive and anchored at the start of the path. "/fw" has no
            // trailing slash, so "/fwextra" also matches, while "/sys" alone does not.
            return writing && !string.IsNullOrEmpty(file) &&
                   (file.StartsWith(@"/fw") || file.StartsWith(@"/sys/") || file.StartsWith(@"/power"));
        }

        /// <summary>
        ///   Called when the comms file transfer progress has changed
        /// </summary>
        /// <param name="sender">  The source of the or event, a CommsFileTransferHandler object. </param>
        /// <param name="e">  The FenveZa.CommsServer.FileTransferProgressChangedEventArgs instance containing the event data. </param>
        private void OnCommsFileTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            // Progress is re-raised with this instance as the sender and the comms-specific
            // argument type translated.
            FileTransferProgressChanged?.Invoke(this, new TransferProgressEventArgs(e.ProgressPercentage, e.FileSize, e.BytesTransferred));
        }

        #region IDisposable Support

        /// <summary>
        /// Instance dispose
        /// </summary>
        public void Dispose()
        {
            // Disconnect the user
            Cleanup();
        }

        #endregion IDisposable Support
    }
}
