/*
 * Code-behind for a dialog that loads its XAML layout and refits its size whenever an expander
 * opens.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Comms.UI.DriveModels;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.UICommon;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for NetworkScannerDialog.xaml
    /// </summary>
    public partial class NetworkScannerDialog
    {
        public NetworkScannerDialog()
        {
            InitializeComponent();
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            // This is set again because a manual resize switches SizeToContent to Manual, and
            // resetting it makes the window fit the expanded content.
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
