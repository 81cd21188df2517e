using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Transfers;
using FenveZa.Common.Utils.General;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Factory class to create TransferManager objects.
    /// </summary>
    /// <remarks>A part factory is used to support multiple instances of the class and ensure correct disposable behaviour.</remarks>
    [Export(typeof(ITransferJobFactory))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TransferJobFactory : ITransferJobFactory
    {
        #region "Creating transfer jobs"

        /// <summary>
        /// Create a transfer job to write device parameters.
        /// </summary>
        /// <param name="device">The device to which to write the parameters.</param>
        /// <param name="parameters">The parameters to be written.</param>
        /// <param name="options">Options to set for the parameter transfer.</param>
        /// <returns>A transfer job object that is able to write the parameters to the device.</returns>
        public ITransferJob CreateWriteParametersJob(IDevice device, IEnumerable<IParameter> parameters,
            ParameterTransferOptions options)
        {
            // Both arguments are checked before anything else, so a null argument fails here
            // rather than inside the job.
            Requires.NotNull(device, "device");
            Requires.NotNull(parameters, "parameters");

            // An empty parameter set gives no job at all. Callers must handle a null return before
            // queuing it.
            if (!parameters.Any())
            {
                return null;
            }

            // The options are applied through the initializer after construction, so the job is
            // built without them first.
            return new ParameterDownloader(device, parameters, null) { TransferOptions = options };
        }

        /// <summary>
        /// Create a transfer job to write full set of device parameters.
        /// </summary>
        /// <param name="device">The device to which to write the parameters.</param>
        /// <param name="options">Options to set for the parameter transfer.</param>
        /// <returns>A transfer job object that is able to write the parameters to the device.</returns>
        public ITransferJob CreateWriteDeviceParametersJob(IDevice device, ParameterTransferOptions options)
        {
            Requires.NotNull(device, "device");

            // This overload writes the device's full parameter set, not a chosen subset.
            return new FullDeviceParameterDownloadJob(device, null) { TransferOptions = options };
        }

        /// <summary>
        /// Create a transfer job to write a parameter file to a device.
        /// </summary>
        /// <param name="device">The device to which to write parameter file to.</param>
        /// <param name="parameterFile">The parameter file to transfer.</param>
        /// <param name="options">Options to set for the parameter transfer.</param>
        /// <returns>A transfer job object that is able to write the parameter file to the device.</returns>
        public ITransferJob CreateWriteParameterFileJob(IDevice device, IParameterFile parameterFile,
            ParameterTransferOptions options)
        {
            Requires.NotNull(device, "device");
            Requires.NotNull(parameterFile, "parameterFile");

            // This overload takes a parameter file object. The string overload below takes a path
            // to a file on the host.
            return new FullDeviceParameterDownloadJob(parameterFile, device, null) { TransferOptions = options };
        }

        /// <summary>
        /// Create a transfer job to write a parameter file to a device.
        /// </summary>
        /// <param name="device">The device to which to write parameter file to.</param>
        /// <param name="parameterFile">The parameter file to transfer.</param>
        /// <param name="options">Options to set for the parameter transfer.</param>
        /// <returns>A transfer job object that is able to write the parameter file to the device.</returns>
        public ITransferJob CreateWriteParameterFileJob(IDevice device, string parameterFile, ParameterTransferOptions options)
        {
            Requires.NotNull(device, "device");
            // An empty path is rejected as well as null, because there would be no file to read
            // from.
            Requires.NotNullOrEmpty(parameterFile, "parameterFile");

            return new FullDeviceParameterDownloadJob(parameterFile, device, null) { TransferOptions = options };
        }

        /// <summary>
        /// Create a transfer job to read a parameter file from a device.
        /// </summary>
        /// <param name="device">The device from which to read the parameter file.</param>
        /// <param name="parameterFile">The parameter file object to upload to.</param>
        /// <param name="options">Options to set for the parameter transfer.</param>
        /// <returns>A transfer job object that is able to read the parameter file from the device.</returns>
        public ITransferJob CreateReadParameterFileJob(IDevice device, IParameterFile parameterFile, ParameterTransferOptions options)
        {
            Requires.NotNull(device, "device");
            Requires.NotNull(parameterFile, "parameterFile");

            // The options go to the constructor here, while the download jobs get them through
            // TransferOptions.
            return new FullDeviceParameterUploadJob(device, parameterFile, options);
        }

        /// <summary>
        /// Create a transfer job to read a parameter file from a device.
        /// </summary>
        /// <param name="device">The device from which to read the parameter file.</param>
        /// <param name="parameterFile">The file on the host pc to which to write the file to.</param>
        /// <param name="options">Options to set for the parameter transfer.</param>
        /// <returns>A transfer job object that is able to read the parameter file from the device.</returns>
        public ITransferJob CreateReadParameterFileJob(IDevice device, string parameterFile, ParameterTransferOptions options)
        {
            Requires.NotNull(device, "device");
            // An empty path is rejected, because the uploaded file needs a destination on the
            // host.
            Requires.NotNullOrEmpty(parameterFile, "parameterFile");

            return new FullDeviceParameterUploadJob(device, parameterFile, options);
        }
        #endregion

        /// <summary>
        /// Creates a transfer job to read a file from the drive. Either local file or data is expected
        /// </summary>
        /// <param name="device">The device to write to.</param>
        /// <param name="deviceFile">The file on the drive to read from.</param>
        /// <param name="localFile">The file on the computer to write to.</param>
        /// <param name="options">The options for how the file is to be transferred</param>
        /// <param name="settings">Connection settings to use (if provided, overrides default connection setup from device)</param>
        /// <returns>A job that can read the file from the drive </returns>
        public IFileTransferJob CreateReadFileJob(IDevice device, string deviceFile, string localFile, FileTransferOptions options, ConnectionSettings settings = null)
        {
            // Only the device is checked. deviceFile, localFile and options go to the job
            // unchecked, so any rule about which of them may be null is left to FileUploadJob.
            Requires.NotNull(device, "device");

            // A null settings value lets the job use the device's default connection setup.
            return new FileUploadJob(device, deviceFile, localFile, options, settings);
        }

        /// <summary>
        /// Creates a transfer job to write a file to the drive. Can also be used to write memory variables to drives
        /// as long as they are salvageable.  Can not transfer to ownerless parameters. Either local file or data is expected
        /// </summary>
        /// <param name="device">The device to write to.</param>
        /// <param name="localFile">The file on the computer to read from.</param>
        /// <param name="deviceFile">The file on the drive to write to.</param>
        /// <param name="options">The options for how the file is to be transferred</param>
        /// <param name="settings">Connection settings to use (if provided, overrides default connection setup from device)</param>
        /// <returns>A job that can write the file to the drive. </returns>
        public IFileTransferJob CreateWriteFileJob(IDevice device, string localFile, string deviceFile, FileTransferOptions options, ConnectionSettings settings = null)
        {
            // The local file path is not checked here. It is valid for it to be absent when the
            // data overload is used instead.
            Requires.NotNull(device, "device");

            return new FileDownloadJob(device, localFile, deviceFile, options, settings);
        }

        /// <summary>
        /// Creates a transfer job to write a file to the drive. Can also be used to write memory variables to drives
        /// as long as they are salvageable.  Can not transfer to ownerless parameters. Either localfile or data is expected
        /// </summary>
        /// <param name="device">The device to write to.</param>
        /// <param name="data">The data to write to the drive.</param>
        /// <param name="deviceFile">The file on the drive to write to.</param>
        /// <param name="options">The options for how the file is to be transferred</param>
        /// <param name="settings">Connection settings to use (if provided, overrides default connection setup from device)</param>
        /// <returns>A job that can write the file to the drive. </returns>
        public IFileTransferJob CreateWriteDataJob(IDevice device, byte[] data, string deviceFile, FileTransferOptions options, ConnectionSettings settings = null)
        {
            Requires.NotNull(device, "device");

            // This is the same job type as the file write, built from an in-memory buffer instead
            // of a local path.
            return new FileDownloadJob(device, data, deviceFile, options, settings);
        }
    }
}
