/*
 * Contract for a layout that can be restored by calling ResetLayout.
 */
using System.Windows;

namespace FenveZa.ActivityShell.UI.Layout
{
    public interface IResetableLayout
    {
        void ResetLayout();
    }
}
