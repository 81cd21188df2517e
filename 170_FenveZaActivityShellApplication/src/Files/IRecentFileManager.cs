namespace FenveZa.ActivityShell.Application.Files
{
    /// <summary>
    /// Interface for managing recent files.
    /// </summary>
    public interface IRecentFileManager
    {
        /// <summary>
        /// Retrieve recent files from store.
        /// </summary>
        void Load();

        /// <summary>
        /// Save recent files to store.
        /// </summary>
        void Save();

        /// <summary>
        /// Adds recent files to the list.
        /// </summary>
        /// <param name="file"></param>
        void Add(RecentFile file);

        /// <summary>
        /// Removes recent file from the list.
        /// </summary>
        /// <param name="file"></param>
        void Remove(RecentFile file);

        /// <summary>
        /// Removes the recent <c>RecentFile</c> referenced by the given URI.
        /// </summary>
        /// <param name="path"></param>
        void Remove(string path);

        /// <summary>
        /// Returns the last known recent file path.
        /// </summary>
        /// <returns></returns>
        string GetLastPath();                       
    }
}
