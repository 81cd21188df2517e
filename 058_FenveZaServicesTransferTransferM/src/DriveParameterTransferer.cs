using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Common.Utils;
using General = FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// The parameter transferer, the controller of actual file movement.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IParameterTransferer))]
    public class DriveParameterTransferer : IParameterTransferer
    {
        #region IParameterTransferer Member
        /// <summary>
        /// Writes a list of parameters to the specified device.
        /// </summary>
        /// <param name="device">Device to write to.</param>
        /// <param name="parameters">List of parameters to write to the device.</param>
        /// <param name="options">Options to use when performing transfer.</param>
        /// <returns>
        /// New job to write parameters to the device.
        /// </returns>
        public ITransferJob WriteToDevice(IDevice device, IEnumerable<IParameter> parameters, ParameterTransferOptions options)
        {
            // Null device or parameter list is rejected before the empty check, so a null list
            // throws rather than returning null.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // An empty sequence returns null instead of a job, so callers must handle a null
            // result. Any() only pulls the first element, but a lazily built sequence is
            // enumerated again later by the job.
            if (!parameters.Any())
            {
                // No parameters to write, so don't create a job
                return null;
            }

            // The third constructor argument is passed as null here and in every other job this
            // class creates.
            var job = new ParameterDownloader(device, parameters, null)
                {
                    TransferOptions = options
                };

            return job;
        }

        /// <summary>
        /// Writes parameters from the active parameter file to a device.
        /// </summary>
        /// <param name="device">Device to write to.</param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, log errors or skip remaining parameters.</param>
        /// <returns>
        /// New job to write parameters to the device.
        /// </returns>
        public ITransferJob WriteToDevice(IDevice device, ParameterTransferOptions options)
        {
            // Only the device is required; with no file given, the job is built from the device
            // alone.
            General.Requires.NotNull(device, "device");
            // Unlike the list overload, this never returns null, so there is always a job to
            // start.
            var job = new FullDeviceParameterDownloadJob(device, null) { TransferOptions = options };

            return job;
        }

        /// <summary>
        /// Writes a parameter file to the specified device.
        /// </summary>
        /// <param name="targetDevice">Device to write to.</param>
        /// <param name="parameterFile">Parameter file to write.</param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, log errors or skip remaining parameters.</param>
        /// <returns>
        /// New job to write parameters to the device.
        /// </returns>
        public ITransferJob WriteToDevice(IDevice targetDevice, IParameterFile parameterFile, ParameterTransferOptions options)
        {
            // Both arguments are checked up front so a missing file fails at creation, not partway
            // through a transfer.
            General.Requires.NotNull(targetDevice, "targetDevice");
            General.Requires.NotNull(parameterFile, "parameterFile");

            var job = new FullDeviceParameterDownloadJob(parameterFile, targetDevice, null) { TransferOptions = options };

            return job;
        }

        /// <summary>
        /// Writes a parameter file to the specified device.
        /// </summary>
        /// <param name="targetDevice">Device to write to.</param>
        /// <param name="parameterFile">Parameter file path. </param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, log errors or skip remaining parameters.</param>
        /// <returns>
        /// New job to write parameters to the device.
        /// </returns>
        public ITransferJob WriteToDevice(IDevice targetDevice, string parameterFile, ParameterTransferOptions options)
        {
            General.Requires.NotNull(targetDevice, "targetDevice");
            // A path must be neither null nor empty; whether the file exists is not checked here.
            General.Requires.NotNullOrEmpty(parameterFile, "parameterFile");

            var job = new FullDeviceParameterDownloadJob(parameterFile, targetDevice, null) { TransferOptions = options };

            return job;
        }

        /// <summary>
        /// Reads the parameters of the specified device into a parameter file.
        /// </summary>
        /// <param name="device">The device to read from.</param>
        /// <param name="parameterFile">The file to write to.</param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, log errors or skip remaining parameters.</param>
        /// <returns>
        /// New job to read parameters from the device.
        /// </returns>
        public ITransferJob ReadFromDevice(IDevice device, IParameterFile parameterFile, ParameterTransferOptions options)
        {
            General.Requires.NotNull(device, "device");
            General.Requires.NotNull(parameterFile, "parameterFile");

            // Here options go through the constructor, whereas the download jobs get them through
            // the TransferOptions property.
            var job = new FullDeviceParameterUploadJob(device, parameterFile, options);

            return job;
        }

        /// <summary>
        /// Reads the parameters of the specified device into a parameter file.
        /// </summary>
        /// <param name="device">The device to read from.</param>
        /// <param name="parameterFile">The file to write to.</param>
        /// <param name="options">Determines whether or not to retry or prompt on failure, log errors or skip remaining parameters.</param>
        /// <returns>The new transfer job.</returns>
        public ITransferJob ReadFromDevice(IDevice device, string parameterFile, ParameterTransferOptions options)
        {
            General.Requires.NotNull(device, "device");

            // The path is checked the same way as for writes: null or empty is rejected before any
            // job exists.
            General.Requires.NotNullOrEmpty(parameterFile, "parameterFile");

            var job = new FullDeviceParameterUploadJob(device, parameterFile, options);
            return job;
        }
        #endregion
    }
}
