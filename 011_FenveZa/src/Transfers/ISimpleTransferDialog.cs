/*
 * A dialog that runs one transfer for a device. The transfer can be a parameter file, a file
 * chosen by type and path, a file copied from a source to a destination, a prepared job, or raw
 * bytes sent to a target path. Each call returns a TransferDialogResult. TransferComplete and
 * UserCancelled report how the run ended.
 */
using System;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Transfers
{
    public interface ISimpleTransferDialog
    {
        bool UserCancelled { get; }
        /// <summary>
        /// By default the user closes the dialog, because the close option defaults to UserClose.
        /// </summary>
        TransferDialogResult TransferParameterFile(TransferDirection direction, IParameterFile file,
            IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);
        TransferDialogResult TransferFile(TransferType type, TransferDirection direction, string path,
            IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);
        TransferDialogResult TransferFile(string source, string destination, TransferDirection direction,
            IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);
        /// <summary>
        /// Runs a job that is already built; the dialog title defaults to null.
        /// </summary>
        TransferDialogResult Start(ITransferJob job, IDevice device,
            string dialogTitle = null, CloseDialogOptions closeOptions = CloseDialogOptions.UserClose);
        TransferDialogResult WriteData(byte[] data, string targetPath, IDevice device, 
            CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        event EventHandler<TransferCompleteArgs> TransferComplete;
    }
}
