/*
 * Ribbon combo contract with an untyped items source and the current selected item, both settable.
 */
using System.Collections;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonComboControl : IRibbonControl
    {

        #region Public Properties

        object SelectedItem { get; set; }
        IEnumerable ItemsSource { get; set; }
        #endregion

    }
}
