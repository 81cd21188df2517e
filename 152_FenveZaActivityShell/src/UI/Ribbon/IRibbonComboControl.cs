/*
 * Ribbon combo control: ItemsSource supplies the items, and SelectedItem holds the current choice.
 */
using System.Collections;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonComboControl : IRibbonControl, IRibbonItem
    {
        object SelectedItem { get; set; }
        IEnumerable ItemsSource { get; set; }
    }
}
