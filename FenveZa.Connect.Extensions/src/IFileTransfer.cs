using System;
using FenveZa.Connection;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Reads and writes files on an online device. The blocking calls show the transfer dialog;
    /// the Async calls queue a job and return it as the handle that CancelTransfer takes and that
    /// the events carry as sender (null when the job could not be queued).
    /// </summary>
    public interface IFileTransfer
    {
        FileTransferResult Read(string source, string destination);

        object ReadAsync(string source, string destination);

        FileTransferResult Write(string source, string destination);

        FileTransferResult Write(byte[] data, string destination);

        object WriteAsync(string source, string destination);

        object WriteAsync(byte[] data, string destination);

        void CancelTransfer(object job);

        event EventHandler<TransferCompleteEventArgs> FileTransferComplete;

        event EventHandler<TransferProgressEventArgs> FileTransferProgress;
    }
}
