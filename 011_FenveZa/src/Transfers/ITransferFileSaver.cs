using System;
using FenveZa.Devices;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Interface for transfer file save helpers, including file directory saved
    /// 
    /// Note: It's a bit old, messy and doesn't really fit with this namespace yet.
    /// </summary>
    public interface ITransferFileSaver
    {
        /// <summary>
        /// Initial directory defaults to an empty string and custom places to null.
        /// </summary>
        string GetUserSelectedSavePath(TransferType type, string defaultFilename, string initalDirectory = "", string[] customPlacesPaths = null);
        /// <summary>
        /// Cleans a proposed file name before it is used in a path.
        /// </summary>
        string SanitizeFileName(string name);
        /// <summary>
        /// Takes the filestore id, device and file path.
        /// </summary>
        void TryAddFileToFilestore(Guid filestoreId, IDevice drv, string filepath);
    }
}
