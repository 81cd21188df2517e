using FenveZa.Services.UI.Views;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.Views
{
    /// <summary>
    /// Interaction logic for QuickSetupHomepageView.xaml
    /// </summary>
    public partial class QuickSetupHomepageView : UserControl
    {
        /// <summary>
        /// Home page panel for quick-setup actions; tooltip linking and wheel forwarding match the
        /// drive panel.
        /// </summary>
        public QuickSetupHomepageView()
        {
            this.InitializeComponent();
        }

        private void OnButtonLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Control fw = sender as Control;

            if (fw != null)
            {
                // When button has loaded, check whether it contains an auxvisual (of type ViewTooltip).
                // If it does then set the visibles tag to this instance, so that a ref back to this item can be passed to the other views. 
                if (fw.ToolTip is ViewToolTip)
                {
                    (fw.ToolTip as ViewToolTip).Tag = sender;
                }
            }
        }
        /// <summary>
        /// Marking the wheel event handled stops the inner list from scrolling itself; a fresh copy
        /// raised from this control bubbles to the parents, so the whole page scrolls.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;

            // A new event is needed because the handled original no longer reaches ordinary
            // handlers further up.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent };

            RaiseEvent(eventArg);
        }
    }
}
