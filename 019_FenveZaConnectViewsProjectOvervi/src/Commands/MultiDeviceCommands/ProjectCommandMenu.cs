using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.MultiDeviceCommands
{
    /// <summary>
    /// The overview's menu entry for one exported project command.
    /// </summary>
    public class ProjectCommandMenu
    {
        public ProjectCommandMenu(IProjectCommand projectCommand, ProjectOverviewViewModel context)
        {
            ProjectCommand = projectCommand;
        }

        public IProjectCommand ProjectCommand { get; }
    }
}
