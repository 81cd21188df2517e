using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.Views
{
    /// <summary>
    /// HomepageView
    /// </summary>
    public partial class HomepageView : UserControl
    {
        /// <summary>
        /// HomepageView
        /// </summary>
        public HomepageView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the "Tag" property of the ToolTip to the provided sender if the ToolTip is a ViewToolTip
        /// </summary>
        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            // The cast is null-safe, so a sender that is not a Control is ignored and no tooltip
            // is touched.
            var button = sender as Control;
            if (button?.ToolTip is FenveZa.Services.UI.Views.ViewToolTip tt)
            {
                // Giving the tooltip its button as Tag lets it bind to the button it describes.
                tt.Tag = sender;
            }
        }

        /// <summary>
        /// Support mouse wheel scrolling when you hover over elements that aren't themselves scrollable.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Mark event as handled so it doesn't propagate to the original element.
            e.Handled = true;

            // Create a new event and raise it on this view.
            // The parent will scroll as a consequence of this event being raised
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent
            };
            // The copy keeps the original delta and timestamp, so the parent scrolls by the same
            // amount the user turned the wheel.
            RaiseEvent(eventArg);
        }
    }
}
