/*
 * Ribbon commands for the project window tab, placed by group and index.
 */
using FenveZa.ActivityShell.Commands.Ribbon;

namespace FenveZa.Virgo.ProjectActivity.Workspace.Commands
{
    public interface IRibbonProjectWindowsTabCommand : IRibbonCommand
    {
        ProjectWindowTabGroup ProjectWindowTabGroup { get; }

        int ProjectWindowTabIndex { get; }
    }
}
