/*
 * Builds a dialog around a view model created for the given device, and closes the dialog when
 * that view model asks.
 */
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Devices;
using FenveZa.Virgo.Drive.UniM.UI.ConnectionChange.ViewModel;


namespace FenveZa.Virgo.Drive.UniM.UI.ConnectionChange.Views
{
    /// <summary>
    /// Interaction logic for ConnectionChangeDialog.xaml
    /// </summary>
    [Export("ConnectionChangeDialog")]
    public partial class ConnectionChangeDialog
    {
        public ConnectionChangeDialog(IDevice device)
        {
            var connectionChangeDialogViewModel = new ConnectionChangeDialogViewModel(device);
		    connectionChangeDialogViewModel.CloseDialogEvent += OnCloseDialogEvent;
		    // Set before InitializeComponent so bindings in the markup resolve against the view
		    // model at once.
		    DataContext = connectionChangeDialogViewModel;
			InitializeComponent();
        }

        private void OnCloseDialogEvent(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes a modally shown window and reports false to the caller.
            DialogResult = false;

        }
    }
}
