// Stand-in for ScottPlot.WPF (not served): the plot's context menu items; showing the menu does nothing.
namespace ScottPlot.WPF
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reset only clears here; ScottPlot's Reset also restores the default menu items.
    /// </summary>
    public class WpfPlotMenu : IPlotMenu
    {
        private readonly WpfPlot _plotControl;

        public WpfPlotMenu(WpfPlot plotControl)
        {
            _plotControl = plotControl;
        }

        public List<ContextMenuItem> ContextMenuItems { get; } = new List<ContextMenuItem>();

        public void Reset() => Clear();

        public void Clear() => ContextMenuItems.Clear();

        public void Add(string label, Action<Plot> action) => ContextMenuItems.Add(new ContextMenuItem { Label = label, OnInvoke = action });

        public void AddSeparator() => ContextMenuItems.Add(new ContextMenuItem { IsSeparator = true });

        public void ShowContextMenu(Pixel pixel)
        {
        }
    }
}
