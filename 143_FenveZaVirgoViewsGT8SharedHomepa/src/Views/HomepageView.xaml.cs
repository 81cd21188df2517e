/*
 * Code-behind for the homepage view; when a button loads, a ViewToolTip on it receives that button
 * as its Tag.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Views
{
    public partial class HomepageView
    {
        public HomepageView()
        {
            InitializeComponent();
        }

        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            var buttonSender = sender as Control;
            if (buttonSender?.ToolTip is ViewToolTip viewTip)
            {
                viewTip.Tag = buttonSender;
            }
        }
    }
}
