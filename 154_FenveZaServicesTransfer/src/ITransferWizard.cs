using FenveZa.Services.Devices;

namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Defines an interface for a service that launches a transfer wizard.
    /// </summary>
    public interface ITransferWizard
    {
        /// <summary>
        /// Downloads a file to device.
        /// </summary>
        void DownloadFileToDevice();

        /// <summary>
        /// Downloads the file to device.
        /// </summary>
        /// <param name="File">The local file.</param>
        void DownloadFileToDevice(string File);

        /// <summary>
        /// Uploads the parameters from device.
        /// </summary>
        void UploadParametersFromDevice();
    }
}
