/*
 * Contract for a layout that can be saved by calling SaveLayout.
 */
using System.Windows;

namespace FenveZa.ActivityShell.UI.Layout
{
    public interface ISaveableLayout
    {
        void SaveLayout();
    }
}
