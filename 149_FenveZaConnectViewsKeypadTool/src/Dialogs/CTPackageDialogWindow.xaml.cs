using System.ComponentModel;
using System.Windows;
using FenveZa.Connect.Views.KeypadTool.Strings;

namespace FenveZa.Connect.Views.KeypadTool.Dialogs
{
    /// <summary>
    /// Shows a firmware package's progress; it cannot be closed while the package runs, and releases the package
    /// and its connection when closed.
    /// </summary>
    public partial class CTPackageDialogWindow : Window
    {
        private readonly PackageManagerViewModel _viewModel;

        public CTPackageDialogWindow(PackageManagerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = _viewModel = viewModel;
            Closed += (sender, e) => _viewModel.Dispose();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_viewModel.IsBusy)
            {
                MessageBox.Show(this, SR.PackageDialogCloseWarningText, SR.PackageDialogCloseWarningCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Cancel = true;
            }
        }
    }
}
