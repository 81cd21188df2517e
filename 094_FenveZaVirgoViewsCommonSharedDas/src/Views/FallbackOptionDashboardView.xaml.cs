/*
 * Dashboard control code-behind whose Loaded handler stores the loaded button in the Tag of that
 * button's ViewToolTip.
 */
using FenveZa.Services.UI.Views;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Common.SharedDashboard.Views
{
    public partial class FallbackOptionDashboardView : UserControl
    {
        public FallbackOptionDashboardView()
        {
            this.InitializeComponent();
        }

        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            // Senders that are not a Control, or whose tooltip is not a ViewToolTip, are left
            // untouched.
            if (sender is Control senderButton && senderButton.ToolTip is ViewToolTip)
            {
                (senderButton.ToolTip as ViewToolTip).Tag = sender;
            }
        }
    }
}
