/*
 * Base contract shared by ribbon elements: a text label and a tooltip object.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonItem
    {
        string Label { get; set; }
        object ToolTip { get; set; }
    }
}
