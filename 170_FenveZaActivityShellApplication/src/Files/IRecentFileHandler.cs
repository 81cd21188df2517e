namespace FenveZa.ActivityShell.Application.Files
{
    /// <summary>
    /// Interface should be implemented by classes that can handle the opening of particular recent files e.g. MEL programs.
    /// </summary>
    public interface IRecentFileHandler
    {
        /// <summary>
        /// Tests to see whether this class can handle opening of a particular recent file.
        /// </summary>
        /// <param name="file">File to test.</param>
        /// <returns>True if can handle, else False.</returns>
        bool CanHandle(RecentFile file);

        /// <summary>
        /// Open the recent file.
        /// </summary>
        /// <param name="file">File to open.</param>
        void Handle(RecentFile file);
    }
}
