/*
 * A ribbon item holding WPF children, with a flag for large children.
 */
using System.Windows.Controls;
using FenveZa.ActivityShell.UI.Ribbon;

namespace FenveZa.Virgo.ProjectActivity.UI.Ribbon
{
    public interface IRibbonStackPanel : IRibbonItem
    {
        UIElementCollection Children { get; }

        bool IsLargeChildren { get; set; }
    }
}
