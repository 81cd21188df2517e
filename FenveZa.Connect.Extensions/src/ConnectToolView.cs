/*
 * Gives every ConnectToolView a ControlTemplate built in code: a ScrollViewer around a
 * ContentPresenter. Horizontal scrolling is always disabled, and vertical scrolling follows the
 * view's own VerticalScrollBarVisibility through a template binding.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Extension view that hosts a tool; its content scrolls as
    /// <see cref="VerticalScrollBarVisibility"/> says (Disabled by default: no scrolling).
    /// </summary>
    public class ConnectToolView : ConnectViewBase
    {
        /// <summary>
        /// AddOwner reuses ScrollViewer's property, so the same property identity can be set on
        /// this view; the default here is Disabled.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            ScrollViewer.VerticalScrollBarVisibilityProperty.AddOwner(typeof(ConnectToolView),
                new FrameworkPropertyMetadata(ScrollBarVisibility.Disabled));

        static ConnectToolView()
        {
            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer));
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty,
                new TemplateBindingExtension(VerticalScrollBarVisibilityProperty));
            scrollViewer.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            // Overriding the Template metadata makes this template the default for the type; a
            // style or local value can still replace it.
            TemplateProperty.OverrideMetadata(typeof(ConnectToolView),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(ConnectToolView)) { VisualTree = scrollViewer }));
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty);
            set => SetValue(VerticalScrollBarVisibilityProperty, value);
        }
    }
}
