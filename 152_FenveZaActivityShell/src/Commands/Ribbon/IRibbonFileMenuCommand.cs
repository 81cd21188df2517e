/*
 * Extends IRibbonCommand with an index, a group name and key tip text.
 */
namespace FenveZa.ActivityShell.Commands.Ribbon
{
    public interface IRibbonFileMenuCommand : IRibbonCommand
    {
        int Index { get; }
        string Group { get; }
        string KeyTipAccessText { get; }
    }
}
