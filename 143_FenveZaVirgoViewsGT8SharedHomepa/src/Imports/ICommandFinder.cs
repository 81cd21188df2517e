/*
 * Contract for supplying drive and file command collections to a homepage.
 */
using FenveZa.ActivityShell.Commands;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    public interface ICommandFinder
    {
        CommandCollection GetDriveCommands();
        CommandCollection GetFileCommands();
    }
}
