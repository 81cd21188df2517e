using System;

using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer
{
    /// <summary>
    /// Defines an interface for transferring a single "item" for/to a device.
    /// Typically, such transfers include UI functionality that is reused throughout
    /// the application.
    /// </summary>
    public interface ISingleItemDriveTransfer
    {
        /// <summary>
        /// Gets a value indicating whether the user cancelled the most recent transfer.
        /// </summary>
        bool UserCancelled { get; }

        /// <summary>
        /// Gets the most recent transfer job.
        /// </summary>
        ITransferJob Job { get; }

        /// <summary>
        /// Transfers a single parameter file to or from a drive.  Progress is shown either "inline" or in a dialog.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="file">The file.</param>
        /// <param name="device">The device.</param>
        /// <param name="closeOption">Dictates the CloseCurrentDialog properties value for the Writing CloseDialogEventArgs.</param>
        void SingleItemTransfer(TransferType type, TransferDirection direction, IParameterFile file, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        /// <summary>
        /// Transfers a single item to/from drive.  Progress is shown either "inline" or in a dialog.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="path">The path.</param>
        /// <param name="device">The device.</param>
        /// <param name="closeOption">Close Option.</param>
        void SingleItemTransfer(TransferType type, TransferDirection direction, string path, IDevice device, CloseDialogOptions closeOption = CloseDialogOptions.UserClose);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Occurs when a the current transfer operation ends (complete or cancel).
        /// </summary>
        event EventHandler<TransferCompleteArgs> TransferComplete;
    }
}
