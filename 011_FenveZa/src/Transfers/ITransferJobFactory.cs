/*
 * Factory for transfer jobs against a device. Parameter jobs take ParameterTransferOptions and
 * return a plain ITransferJob. File and data jobs take FileTransferOptions, plus optional
 * ConnectionSettings that default to null, and return an IFileTransferJob. Reading or writing a
 * parameter file has two overloads: one takes an IParameterFile object, the other a path string.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Interface for classes that can create standard transfer jobs
    /// </summary>
	public interface ITransferJobFactory
	{
		ITransferJob CreateReadParameterFileJob(IDevice device, IParameterFile parameterFile, ParameterTransferOptions options);
		ITransferJob CreateReadParameterFileJob(IDevice device, string parameterFile, ParameterTransferOptions options);
		/// <summary>
		/// Writes the given set of parameters; the next method takes no list, so its implementation
		/// decides which parameters it writes.
		/// </summary>
		ITransferJob CreateWriteParametersJob(IDevice device, IEnumerable<IParameter> parameters, ParameterTransferOptions options);
        ITransferJob CreateWriteDeviceParametersJob(IDevice device, ParameterTransferOptions options);
		ITransferJob CreateWriteParameterFileJob(IDevice targetDevice, IParameterFile parameterFile, ParameterTransferOptions options);
		ITransferJob CreateWriteParameterFileJob(IDevice targetDevice, string parameterFile, ParameterTransferOptions options);

        /// <summary>
        /// The path order follows the direction: for a read, the device file comes before the local
        /// file.
        /// </summary>
        IFileTransferJob CreateReadFileJob(IDevice device, string deviceFile, string localFile, FileTransferOptions options, ConnectionSettings settings = null);
        /// <summary>
        /// For a write the order is reversed: the local file comes first, then the device file.
        /// </summary>
        IFileTransferJob CreateWriteFileJob(IDevice device, string localFile, string deviceFile, FileTransferOptions options, ConnectionSettings settings = null);
        /// <summary>
        /// Sends an in-memory byte array to the device path instead of a local file.
        /// </summary>
        IFileTransferJob CreateWriteDataJob(IDevice device, byte[] data, string deviceFile, FileTransferOptions options, ConnectionSettings settings = null);
    }
}
