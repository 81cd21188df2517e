using System;

namespace FenveZa.Connection
{
    /// <summary>
    /// File operations over a connection. Members are added as the parts calling them come in.
    /// </summary>
    public interface ICommsFileOperations
    {
        event EventHandler<TransferProgressEventArgs> FileTransferProgressChanged;

        /// <summary>
        /// Raised with the file operations as sender when a started write or delete ends.
        /// </summary>
        event EventHandler<TransferCompleteEventArgs> FileTransferComplete;

        /// <summary>
        /// Starts writing a local file to the device; false when it cannot be started.
        /// </summary>
        bool WriteFile(string sourceFile, string destinationFile, FileReadWriteOptions options);

        bool WriteFileBytes(byte[] sourceBuffer, int numberOfBytes, string destinationFile, FileReadWriteOptions options);

        /// <summary>
        /// Starts deleting a file on the device; false when it cannot be started.
        /// </summary>
        bool DeleteFile(string file);

        /// <summary>
        /// Starts reading a device file into a local file; false when it cannot be started.
        /// </summary>
        bool ReadFile(string sourceFile, string destinationFile, FileReadWriteOptions options);

        bool ReadFileBytes(string sourceFile, FileReadWriteOptions options);

        bool CancelTransfer();

        /// <summary>
        /// Whether the file exists on the device.
        /// </summary>
        bool FileExists(string file);

        /// <summary>
        /// Whether the file on the device can only be written, not read back.
        /// </summary>
        bool IsFileWriteOnly(string file);
    }
}
