using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application.Files;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI.Ribbon;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// Makes the application menu that the ribbon manager holds and the main frame shows. The command manager is
    /// taken when the menu is made (the main frame's start), not when the ribbon manager is composed.
    /// </summary>
    [Export(typeof(IApplicationMenuFactory))]
    public class ApplicationMenuFactory : IApplicationMenuFactory
    {
        [Import]
        private Lazy<ICommandManager> _commandManager;

        [Import(AllowDefault = true)]
        private Lazy<IRecentFileManager> _recentFileManager;

        public IApplicationMenu CreateApplicationMenu()
        {
            return new ApplicationMenu(_commandManager.Value, _recentFileManager != null);
        }
    }
}
