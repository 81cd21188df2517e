using System.Collections.Generic;
using System.Linq;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.ActivityShell.Contracts.UI.Ribbon;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// The application (File) menu the main frame shows: a New entry, then the file menu commands. Both lists are read
    /// from the command manager on each use, so they follow the current activity.
    /// </summary>
    public class ApplicationMenu : IApplicationMenu
    {
        /// <summary>
        /// The context in which the New entry's commands are available.
        /// </summary>
        public const string NewContainerContext = "FileMenuNewContainerCommand";

        private readonly ICommandManager _commandManager;

        public ApplicationMenu(ICommandManager commandManager, bool hasRecentFilesManager)
        {
            _commandManager = commandManager;
            HasRecentFilesManager = hasRecentFilesManager;
        }

        public bool HasRecentFilesManager { get; }

        /// <summary>
        /// The file menu commands, by Group (in the order of each group's first command) and then by Index.
        /// </summary>
        public IEnumerable<Command> Commands => _commandManager.GetAvailableCommands(typeof(IRibbonFileMenuCommand))
            .GroupBy(c => ((IRibbonFileMenuCommand)c).Group).SelectMany(g => g.OrderBy(c => ((IRibbonFileMenuCommand)c).Index));

        /// <summary>
        /// The file menu commands available in the New entry's context (without the separators the command manager
        /// puts between kinds of command).
        /// </summary>
        public IEnumerable<Command> NewCommands => _commandManager.GetAvailableCommands(typeof(IRibbonFileMenuCommand), NewContainerContext, null, null)
            .Where(c => c is IRibbonFileMenuCommand);

        /// <summary>
        /// A command's text in the menu: its file menu text, else its text.
        /// </summary>
        public static string TextOf(Command command)
        {
            return (command as IRibbonFileMenuAlternativeCommandTitle)?.FileMenuText ?? command.Text;
        }
    }
}
