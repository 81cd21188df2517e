/*
 * Ribbon separator item carrying a HorizontalSpacing value as a double.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonSeparator: IRibbonItem
    {
        double HorizontalSpacing { get; set; }
    }
}
