using System.Windows;

namespace FenveZa.Services.TransferManager.UI.Views
{
    /// <summary>
    /// The advanced transfer dialog's window; its DataContext is the AdvancedTransferDialogViewModel.
    /// </summary>
    public partial class AdvancedTransferDialog : Window
    {
        public AdvancedTransferDialog()
        {
            InitializeComponent();
        }
    }
}
