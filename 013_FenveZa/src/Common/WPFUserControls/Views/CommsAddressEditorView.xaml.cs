using System.Windows;
using FenveZa.Common.WPFUserControls.ViewModels;

namespace FenveZa.Common.WPFUserControls.Views
{
    /// <summary>
    /// Edits a drive's comms address and baud rate; the dialog result is true when the user accepts the new address.
    /// </summary>
    public partial class CommsAddressEditorView : Window
    {
        public CommsAddressEditorView(CommsAddressEditorViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
