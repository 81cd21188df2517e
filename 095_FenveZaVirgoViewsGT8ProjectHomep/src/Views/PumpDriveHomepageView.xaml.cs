using System.Windows.Controls;
using FenveZa.Services.UI.Views;
using System.Windows;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.Views
{
    public partial class PumpDriveHomepageView : UserControl
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PumpDriveHomepageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Store the button in the ViewToolTip tag on loading.
        /// Allows quick-links to have the 'grayed' state.
        /// </summary>
        /// <param name="sender">The Button</param>
        /// <param name="e">Loaded EventArgs</param>
        void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            // Senders that are not a Control become null here and are skipped.
            var button = sender as Control;
            // Only ViewToolTip tooltips receive the button; other tooltips are left alone. Loaded
            // may fire again when reattached, which just reassigns the same reference.
            if (button != null && button.ToolTip is ViewToolTip)
            {
                (button.ToolTip as ViewToolTip).Tag = sender;
            }
        }
    }
}
