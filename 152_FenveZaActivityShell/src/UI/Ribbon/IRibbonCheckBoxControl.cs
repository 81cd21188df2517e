/*
 * Ribbon check box control with a nullable, three-state IsChecked value.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonCheckBoxControl : IRibbonControl, IRibbonItem
    {
        bool? IsChecked { get; set; }
    }
}
