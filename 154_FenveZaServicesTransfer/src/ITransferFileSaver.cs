/*
 * Declares helpers for three jobs: choosing a save path by TransferType with a default filename,
 * turning a name into a usable filename, and adding a saved file to a filestore given by Guid for
 * a CTItem.
 */
using System;
using FenveZa.Core.Data;
using Microsoft.Win32;

namespace FenveZa.Services.Transfer
{
    public interface ITransferFileSaver
    {
        string GetUserSelectedSavePath(TransferType type, string defaultFilename, string initalDirectory = "", FileDialogCustomPlace[] customplaces = null);

        string SanitizeFileName(string name);

        void TryAddFileToFilestore(Guid filestoreId, CTItem drv, string filepath);
    }
}
