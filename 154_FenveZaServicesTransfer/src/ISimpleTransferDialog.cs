/*
 * Declares a dialog front end for running transfers. It can send a parameter file, a file chosen
 * by type and path, a file given by source and destination, raw bytes, or a prebuilt ITransferJob.
 * Every method takes the target IDevice and returns a TransferDialogResult. The close option
 * defaults to UserClose, and Start's title defaults to null. UserCancelled and the
 * TransferComplete event are exposed apart from the returned result.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.Services.Transfer
{
    public interface ISimpleTransferDialog
    {
        bool UserCancelled { get; }

        TransferDialogResult TransferParameterFile(TransferDirection direction, Parameters.IParameterFile file, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        TransferDialogResult TransferFile(TransferType type, TransferDirection direction, string path, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        TransferDialogResult TransferFile(string source, string destination, TransferDirection direction, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        TransferDialogResult Start(ITransferJob job, IDevice device, string dialogTitle = null, CloseDialogOptions closeOptions = CloseDialogOptions.UserClose);

        TransferDialogResult WriteData(Byte[] data, string targetPath, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        event EventHandler<TransferCompleteArgs> TransferComplete;
    }
}
