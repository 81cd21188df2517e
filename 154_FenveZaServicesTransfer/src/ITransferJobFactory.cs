/*
 * Declares how transfer jobs are built for a device. The parameter reads and writes come as pairs
 * that take either an IParameterFile or a string. There is also a write from an IParameter
 * sequence and one given only the device. All of these take ParameterTransferOptions and return a
 * plain ITransferJob. File jobs take FileTransferOptions and an optional ConnectionSettings that
 * defaults to null.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Services.Transfer
{
    public interface ITransferJobFactory
    {
        ITransferJob CreateReadParameterFileJob(IDevice device, IParameterFile parameterFile, ParameterTransferOptions options);

        ITransferJob CreateReadParameterFileJob(IDevice device, string parameterFile, ParameterTransferOptions options);

        ITransferJob CreateWriteParametersJob(IDevice device, IEnumerable<IParameter> parameters, ParameterTransferOptions options);

        ITransferJob CreateWriteDeviceParametersJob(IDevice device, ParameterTransferOptions options);

        ITransferJob CreateWriteParameterFileJob(IDevice targetDevice, IParameterFile parameterFile, ParameterTransferOptions options);

        ITransferJob CreateWriteParameterFileJob(IDevice targetDevice, string parameterFile, ParameterTransferOptions options);

        /// <summary>
        /// Arguments follow the data flow: a read takes the device path first, and the two writes
        /// below take the local path or the bytes first and the device path last.
        /// </summary>
        IFileTransferJob CreateReadFileJob(IDevice device, string deviceFile, string localFile, FileTransferOptions options, ConnectionSettings settings = null);

        IFileTransferJob CreateWriteFileJob(IDevice device, string localFile, string deviceFile, FileTransferOptions options, ConnectionSettings settings = null);

        IFileTransferJob CreateWriteDataJob(IDevice device, byte[] data, string deviceFile, FileTransferOptions options, ConnectionSettings settings = null);
    }
}
