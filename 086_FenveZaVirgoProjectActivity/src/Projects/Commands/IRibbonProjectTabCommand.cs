/*
 * Ribbon commands placed in a project tab group; the grouped form adds a group name and a primary
 * flag.
 */
using FenveZa.ActivityShell.Commands.Ribbon;

namespace FenveZa.Virgo.ProjectActivity.Projects.Commands
{
    public interface IRibbonProjectTabCommand : IRibbonCommand
    {
        ProjectTabGroup ProjectTabGroup { get; }
    }

    public interface IRibbonProjectTabGroupedCommand : IRibbonProjectTabCommand, IRibbonCommand
    {
        string GroupName { get; }

        bool IsPrimary { get; }
    }
}
