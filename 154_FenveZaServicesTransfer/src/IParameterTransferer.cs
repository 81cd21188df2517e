using System.Collections.Generic;

using FenveZa.Devices;
using FenveZa.Transfers;
using FenveZa.Parameters;

namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Defines an interface for transferring parameters to/from a device.
    /// </summary>
    public interface IParameterTransferer
    {
        /// <summary>
        /// Write the specified parameters to the device.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="options">Options used when transferring parameters.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        ITransferJob WriteToDevice(IDevice device, IEnumerable<IParameter> parameters, ParameterTransferOptions options);

        /// <summary>
        /// Writes the parameters stored in and IParameterFile instance to the device.
        /// </summary>
        /// <param name="options">Options used when transferring parameters.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        ITransferJob WriteToDevice(IDevice device, ParameterTransferOptions options);

        /// <summary>
        /// Write the specified parameter file to the device.
        /// </summary>
        /// <param name="targetDevice">The device.</param>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="options">Options used when transferring parameters.</param>
        /// <returns></returns>
        ITransferJob WriteToDevice(IDevice targetDevice, IParameterFile parameterFile, ParameterTransferOptions options);

        /// <summary>
        /// Write the specified parameter file to the device.
        /// </summary>
        /// <param name="targetDevice">The target device.</param>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="options">Options used when transferring parameters.</param>
        /// <returns></returns>
        ITransferJob WriteToDevice(IDevice targetDevice, string parameterFile, ParameterTransferOptions options);

        /// <summary>
        /// Reads parameter data from the specified device into the specified parameter file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="options">Options used when transferring parameters.</param>
        /// <returns></returns>
        ITransferJob ReadFromDevice(IDevice device, IParameterFile parameterFile, ParameterTransferOptions options);

        /// <summary>
        /// Reads parameter data from the specified device into the specified parameter file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="options">Options used when transferring parameters.</param>
        /// <returns></returns>
        ITransferJob ReadFromDevice(IDevice device, string parameterFile, ParameterTransferOptions options);
    }
}
