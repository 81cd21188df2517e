using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connection;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.DriveName
{
    /// <summary>
    /// The name is read through the inherited Refresh. Rename reports success as a bool, and
    /// IsValidDriveName lets callers check a name before trying to rename.
    /// </summary>
    internal interface IConnectedDriveName : IIdentifiedProperty
    {
        /// <summary>
        /// Gets a value indicating the name of the drive
        /// </summary>
        string DriveName { get; }

        /// <summary>
        /// Attempt to rename the drive
        /// </summary>
        /// <param name="connection">The connection to use for rename.</param>
        /// <param name="newName">The new name of the drive.</param>
        /// <returns>True if drive was renamed.</returns>
        bool Rename(IConnection connection, string newName);

        /// <summary>
        /// Check whether a drive name is valid
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns>True if name is valid</returns>
        bool IsValidDriveName(string name);
    }
}
