/*
 * Builds command collections from name lists that each subclass supplies, resolving each name
 * through a command manager that the constructor's IoC.SatisfyImports call injects into the
 * private field.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    public abstract class CommandFinder : ICommandFinder
    {
        /// <summary>
        /// Set by the import step in the constructor, so both Get methods rely on construction
        /// having finished.
        /// </summary>
        [Import]
        private ICommandManager _commandManager;

        public CommandFinder()
        {
            IoC.SatisfyImports(this);
        }

        public CommandCollection GetDriveCommands()
        {
            var collection = new CommandCollection();
            // Names are resolved in array order and the collection keeps that order; a name
            // resolving to null is skipped, so names {"A","B"} with only "B" found yield one
            // command.
            foreach (var commandName in DesiredDriveCommandNames)
            {
                var driveCommand = _commandManager.GetCommandByName(commandName);
                if (driveCommand != null)
                {
                    collection.Add(driveCommand);
                }
            }

            return collection;
        }

        public CommandCollection GetFileCommands()
        {
            var collection = new CommandCollection();
            // Same lookup as the drive commands, driven by the file-command name list.
            foreach (var commandName in DesiredFileCommandNames)
            {
                var fileCommand = _commandManager.GetCommandByName(commandName);
                if (fileCommand != null)
                {
                    collection.Add(fileCommand);
                }
            }

            return collection;
        }

        public abstract string[] DesiredDriveCommandNames { get; }
        public abstract string[] DesiredFileCommandNames { get; }
    }
}
