using FenveZa.Devices;
using FenveZa.Connection;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Defines an interface for transferring files between device locations.
    /// </summary>
    public interface IFileTransferer
    {
        /// <summary>
        /// Download a file from the local disk (or remote disk via UNC path) to the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="diskFile">The disk file.</param>
        /// <param name="targetFile">The target file.</param>
        /// <param name="options">Options used when transferring the file.</param>
        /// <param name="targetConnection">Specify settings to be used for the target device connection.</param>
        /// <returns>The job responsible for transferring the file.</returns>
        IFileTransferJob DownloadToDevice(IDevice device, string diskFile, string targetFile, FileTransferOptions options, ConnectionSettings targetConnection);

        /// <summary>
        /// Uploads a file from the device to the local disk (or remote disk via UNC path).
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="targetLocalFile">Name of the target local file.</param>
        /// <param name="deviceSourceFile">The device source file.</param>
        /// <param name="options">Options used when transferring the file.</param>
        /// <param name="targetConnection">Specify settings to be used for the target device connection.</param>
        /// <returns>The job responsible for transferring the file.</returns>
        IFileTransferJob UploadFromDevice(IDevice device, string targetLocalFile, string deviceSourceFile, FileTransferOptions options, ConnectionSettings targetConnection);
    }
}
