namespace FenveZa.Services.Transfer.TransferManager
{
    using System.ComponentModel.Composition;
    using System.IO;
    using FenveZa.Devices;
    using FenveZa.Connection;
    using FenveZa.Transfers;
    using NLog;

    #region Exports
    /// <summary>
    /// File transfer for the Drive.
    /// </summary>
    [Export(typeof(IFileTransferer))]
    public class DriveFileTransferer : IFileTransferer
    {
        #region IFileTransferer Member
        /// <summary>
        /// Creates a new file download job and returns it.
        /// The job has not been automatically started.
        /// </summary>
        /// <param name="device">The device to download a file into.</param>
        /// <param name="localFile">The source/SD Card copy of the file.</param>
        /// <param name="deviceFile">The file to download.</param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, and specify a log file.</param>
        /// <param name="targetConnection">Gets or sets specific connection settings to use for the connection.</param>
        /// <returns>The new job to download a file.</returns>
        public IFileTransferJob DownloadToDevice(IDevice device, string localFile, string deviceFile, FileTransferOptions options, ConnectionSettings targetConnection)
        {
            // Only constructs the job; nothing is transferred until the caller starts it, so
            // connection or file errors surface then, not here.
            var job = new FileDownloadJob(device, localFile, deviceFile, options, targetConnection);
            return job;
        }

        /// <summary>
        /// Creates a new file upload job and returns it.
        /// The job has not been automatically started.
        /// </summary>
        /// <param name="device">The device containing the file to upload.</param>
        /// <param name="deviceFile">The file on the device to upload.</param>
        /// <param name="localFile">The file to create that will contain the uploaded log file (absolute path).</param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, and specify a log file.</param>
        /// <param name="targetConnection">Gets or sets specific connection settings to use for the connection.</param>
        /// <returns>The new job to upload a file.</returns>
        public IFileTransferJob UploadFromDevice(IDevice device, string deviceFile, string localFile, FileTransferOptions options, ConnectionSettings targetConnection)
        {
            // Argument order differs from DownloadToDevice: the device file comes before the local
            // file here, matching the direction of the copy.
            var job = new FileUploadJob(device, deviceFile, localFile, options, targetConnection);
            return job;
        }
        #endregion
    }
    #endregion
}
