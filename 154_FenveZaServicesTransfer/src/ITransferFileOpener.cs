/*
 * Declares three ways to ask the user for a file by TransferType. The choices are a plain request,
 * one with a default extension and filter, or one with a starting folder and optional
 * FileDialogCustomPlace shortcuts.
 */
using Microsoft.Win32;

namespace FenveZa.Services.Transfer
{
    public interface ITransferFileOpener
    {
        string GetUserSelectedFile(TransferType type);

        string GetUserSelectedFile(TransferType type, string defaultExtension, string fileFilter);

        string GetUserSelectedFile(TransferType type, string initialDirectory, FileDialogCustomPlace[] customPlaces = null);
    }
}
