/*
 * Builds the landing page's list of drive commands. Initialise stores the command manager and
 * fills DriveCommands with the available ribbon project-tab commands whose group is Drive, so
 * DriveCommands stays null until it is called.
 */
using System.Linq;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;

namespace FenveZa.Virgo.Project.ProjectLandingView.ViewModels
{
    public class DriveActionSectionViewModel : ViewModelBase
    {
        private ICommandManager _commandManager;

        public CommandCollection DriveCommands
        {
            get;
            private set;
        }

        public DriveActionSectionViewModel()
        {
        }

        internal void Initialise(ICommandManager commandManager)
        {
            Requires.NotNull(commandManager, "commandManager");

            _commandManager = commandManager;

            DriveCommands = GetDriveCommands();
        }

        private CommandCollection GetDriveCommands()
        {
            var driveCommands = new CommandCollection();
            // The query is lazy, so the lookup and Drive filter run only when AddRange enumerates
            // it.
            var commands = _commandManager.GetAvailableCommands(typeof (IRibbonProjectTabCommand)).Cast<IRibbonProjectTabCommand>().Where(c => c.ProjectTabGroup.Equals(ProjectTabGroup.Drive));
            // Each matching command must also be a Command, or Cast throws InvalidCastException
            // during AddRange.
            driveCommands.AddRange(commands.Cast<Command>());
            return driveCommands;
        }
    }
}
