namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// The modal scanner window: the network scanner control over the scanner view model (the data context),
    /// with OK and Cancel.
    /// </summary>
    public partial class NetworkScannerDialogImpl
    {
        public NetworkScannerDialogImpl()
        {
            InitializeComponent();
        }
    }
}
