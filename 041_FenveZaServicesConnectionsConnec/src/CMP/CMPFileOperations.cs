/*
 * Handles file reads and writes to one device address over the CMP comms library, one transfer at
 * a time. ReadFile or WriteFile opens a new CMPComms connection with settings converted once at
 * construction, then starts the transfer. A true return only means the transfer started. The
 * result comes later through OnCommsResponse, which tears the connection down and raises
 * FileTransferComplete. The _active flag links these steps: it is set on connect and cleared in
 * Cleanup, and it blocks overlapping transfers and gates CancelTransfer.
 */
using System;
using FenveZa.Comms.CMPInterop;
using FenveZa.Connection;

namespace FenveZa.Services.Connections.ConnectionManager.CMP
{
    internal class CMPFileOperations : ICommsFileOperations
    {
        #region Private fields

        private string _address;
        private CommsSettings _cmpSettings;
        
        /// <summary>
        /// Replaced with a new instance on every successful connect and set to null by Cleanup.
        /// </summary>
        private CMPComms _comms;
        /// <summary>
        /// Stamped when a connection succeeds, so the completion event can report how long the
        /// transfer took.
        /// </summary>
        private DateTime _onlineTime;
        private bool _active;

        #endregion

        public CMPFileOperations(ConnectionSettings settings)
        {
            // Converted once here and reused for every transfer; the result is null for protocols
            // the converter does not handle.
            _cmpSettings = CMPHelpers.ConvertConnectionSettings(settings);
            _address = (string) settings.Address;
        }

        #region ICommsFileOperations Members

        public bool ReadFile(string sourceFile, string destinationFile, FileReadWriteOptions options)
        {
            // A transfer still awaiting its response makes this return false instead of opening a
            // second connection.
            if(_active)
                return false;
            if(!EstablishConnection())
                return false;
            if(!_comms.ReadFile(_address, sourceFile, destinationFile))
            {
                // An immediate failure gets no later response, so the connection is torn down here
                // to clear _active and allow a retry.
                Cleanup();
                return false;
            }
            // The connection stays open until OnCommsResponse receives the outcome.
            return true;
        }

        public bool ReadFileBytes(string sourceFile, FileReadWriteOptions options)
        {
            throw new NotSupportedException();
        }

        public bool WriteFile(string sourceFile, string destinationFile, FileReadWriteOptions options)
        {
            if (_active)
                return false;
            if (!EstablishConnection())
                return false;
            if (!_comms.WriteFile(_address, sourceFile, destinationFile))
            {
                Cleanup();
                return false;
            }
            return true;
        }

        public bool WriteFileBytes(byte[] sourceBuffer, int numberOfBytes, string destinationFile,
                                   FileReadWriteOptions options)
        {
            throw new NotSupportedException();
        }

        public bool FileExists(string file)
        {
            throw new NotSupportedException();
        }

        public bool DeleteFile(string file)
        {
            throw new NotSupportedException();
        }

        public bool IsFileWriteOnly(string file)
        {
            throw new NotSupportedException();
        }

        public bool CancelTransfer()
        {
            if(!_active)
                return false;
            return _comms.CancelTransfer();
        }

        public event EventHandler<TransferProgressEventArgs> FileTransferProgressChanged;

        public event EventHandler<TransferCompleteEventArgs> FileTransferComplete;

        /// <summary>
        /// Builds a fresh comms object for each transfer and subscribes to Response only after Go
        /// succeeds, so a failed connect leaves _active false.
        /// </summary>
        private bool EstablishConnection()
        {
            _comms = new CMPComms();
            if(!_comms.Go(_cmpSettings))
                return false;
            _comms.Response += OnCommsResponse;
            _onlineTime = DateTime.Now;
            _active = true;
            return true;
        }

        private void Cleanup()
        {
            // Guarding on _active makes repeated calls harmless; the handler is removed before
            // Stop and Dispose.
            if(_active)
            {
                _comms.Response -= OnCommsResponse;
                _comms.Stop();
                _comms.Dispose();
                _comms = null;
                _active = false;
            }
        }

        #endregion

        /// <summary>
        /// Turns the single reply into a transfer status plus a file status, then ends the
        /// connection.
        /// </summary>
        private void OnCommsResponse(object sender, CommsResponseEventArgs e)
        {
            FileTransferStatus xferStatus;
            FileStatus status;
            if(e.Response is TimeoutResponse)
            {
                xferStatus = FileTransferStatus.Timeout;
                status = FileStatus.Timeout;
            }
            else if(e.Response is FileReadResponse || e.Response is FileWriteResponse)
            {
                // Any read or write reply counts as a completed transfer; the device's status code
                // goes into the file status instead.
                xferStatus = FileTransferStatus.Success;
                switch(e.Response.Status)
                {
                    case StatusCodes.Ok:
                        status = FileStatus.Ok;
                        break;
                    case StatusCodes.DriveIoInProgress:
                    case StatusCodes.InvalidData:
                        status = FileStatus.FlashProtected;
                        break;
                    case StatusCodes.SdCardAccessError:
                        status = FileStatus.SDCardAccessError;
                        break;
                    case StatusCodes.DriveBootExecuteError:
                        status = FileStatus.DriveError;
                        break;
                    default:
                        status = FileStatus.CouldNotReadFile;
                        break;
                }
            }
            else
            {
                // Any other reply type is reported as Unknown with a Timeout file status.
                xferStatus = FileTransferStatus.Unknown;
                status = FileStatus.Timeout;
            }
            // Cleanup runs before the event, so a handler sees _active false and can start another
            // transfer right away.
            Cleanup();
            if(FileTransferComplete != null)
            {
                // The duration runs from the connect timestamp to now, so a reply 2.5 seconds
                // after Go reports 2.5 seconds.
                TransferCompleteEventArgs args = new TransferCompleteEventArgs(xferStatus, status,
                                                                       DateTime.Now - _onlineTime, null);
                FileTransferComplete(this, args);
            }
        }

    }
}
