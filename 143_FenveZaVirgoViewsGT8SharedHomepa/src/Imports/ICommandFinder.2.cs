using FenveZa.ActivityShell.Commands;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    /// <summary>
    /// Provides an interface to find the Drive and File Commands
    /// </summary>
    public interface ICommandFinder
    {
        /// <summary>
        /// Retrieve the drive/device SHARED commands
        /// </summary>
        CommandCollection GetDriveCommands();

        /// <summary>
        /// Retrieve the file SHARED commands
        /// </summary>
        CommandCollection GetFileCommands();
    }
}
