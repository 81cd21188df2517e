/*
 * Looks up commands by name through a command manager that the IoC container injects when the
 * finder is constructed.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Utilities
{
    internal class CommandFinder
    {
        [Import]
        private ICommandManager _commandManager;

        public CommandFinder()
        {
            IoC.SatisfyImports(this);
        }

        public Command FindCommand(string commandName)
        {
            // If no command manager was imported, the lookup returns null rather than throwing.
            if(_commandManager == null)
            {
                return null;
            }
            return _commandManager.GetCommandByName(commandName);
        }
    }
}
