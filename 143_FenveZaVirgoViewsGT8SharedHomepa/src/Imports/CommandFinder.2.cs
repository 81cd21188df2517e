using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    /// <summary>
    /// Provides an interface to find the Drive and File Commands
    /// </summary>
    public abstract class CommandFinder : ICommandFinder
    {
        /// <summary>
        /// Stores the instance of the CommandManager
        /// </summary>
        [Import]
        private ICommandManager _commandManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandFinder"/> class.
        /// </summary>
        public CommandFinder()
        {
            // Fills the private _commandManager import straight away, so the Get methods can use
            // it right after construction.
            IoC.SatisfyImports(this);
        }

        public abstract string[] DesiredDriveCommandNames { get; }

        public abstract string[] DesiredFileCommandNames { get; }
        
        /// <summary>
        /// Returns the Drive commands
        /// </summary>
        public CommandCollection GetDriveCommands()
        {
            var driveCommands = new CommandCollection();

            // Commands follow the order of the desired names. Names with no registered command are
            // skipped silently, so an unknown name gives a shorter list. A repeated name adds the
            // same command twice.
            foreach (string commandName in this.DesiredDriveCommandNames)
            {
                Command command = _commandManager.GetCommandByName(commandName);
                if (null != command)
                {
                    driveCommands.Add(command);
                }
            }

            return driveCommands;
        }

        /// <summary>
        /// Returns the File commands
        /// </summary>
        public CommandCollection GetFileCommands()
        {
            var fileCommands = new CommandCollection();

            foreach (string commandName in this.DesiredFileCommandNames)
            {
                Command command = _commandManager.GetCommandByName(commandName);
                if (null != command)
                {
                    fileCommands.Add(command);
                }
            }

            return fileCommands;
        }
    }
}
