/*
 * A ribbon item that lays out WPF children. Corner radius, border thickness and brush, padding,
 * margin and orientation are settable; children are added, inserted at an index, removed or
 * cleared, and HasItems and the UIElementCollection are exposed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenveZa.ActivityShell.UI.Ribbon;

namespace FenveZa.Virgo.ProjectActivity.UI.Ribbon
{
    public interface IRibbonContainer : IRibbonItem
    {
        CornerRadius ContainerCornerRadius { get; set; }

        Thickness ContainerBorderThickness { get; set; }

        Brush ContainerBorderBrush { get; set; }

        Thickness ContainerPadding { get; set; }

        Thickness ContainerMargin { get; set; }

        Orientation Orientation { get; set; }


        UIElementCollection Children { get; }

        bool HasItems { get; }

        void AddChild(UIElement child);

        void InsertChild(int index, UIElement child);

        void RemoveChild(UIElement child);

        void Clear();
    }
}
