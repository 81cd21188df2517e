namespace FenveZa.Transfers
{
    /// <summary>
    /// Classes that should implement this interface are those that can provide the
    /// file selection mechanism for specific types of file (e.g. parameters, firmware)
    /// </summary>
    public interface ITransferFileOpener
    {
        /// <summary>
        /// Gets a single file path from the user for the given type of file
        /// </summary>
        /// <param name="type">Type of file to get</param>
        /// <returns>Filepath or null if no path selected</returns>
        string GetUserSelectedFile(TransferType type);

        /// <summary>
        /// Gets a single file path from the user for the given type of file
        /// </summary>
        /// <param name="type">Type of file to get</param>
        /// <param name="defaultExtension">Default file extension</param>
        /// <param name="fileFilter">Filter expression</param>
        /// <returns>Filepath or null if no path selected</returns>
        string GetUserSelectedFile(TransferType type, string defaultExtension, string fileFilter);

        /// <summary>
        /// Gets a single file path from the user for the given type of file
        /// </summary>
        /// <param name="type">Type of file to get</param>
        /// <param name="initialDirectory">Initial directory for the file selection box</param>
        /// <param name="customPlacePaths">List of custom places (path names) outside the co-op/Marshall settings directories</param>
        /// <returns>Filepath or null if no path selected</returns>
        string GetUserSelectedFile(TransferType type, string initialDirectory, string[] customPlacePaths = null);
    }
}
