using System.Windows;

namespace FenveZa.UICommon.WPFCustomControls.BluetoothPairing
{
    /// <summary>
    /// Asks for the PIN of the Bluetooth device being paired. The address is shown when one is
    /// given; addressEditable lets the user change it.
    /// </summary>
    public partial class BluetoothPairingDialog : Window
    {
        public BluetoothPairingDialog(bool addressEditable)
            : this(null, addressEditable)
        {
        }

        public BluetoothPairingDialog(string macAddress, bool addressEditable)
        {
            InitializeComponent();

            _address.Text = macAddress ?? string.Empty;
            _address.IsReadOnly = !addressEditable;
            _address.Visibility = _addressLabel.Visibility =
                addressEditable || !string.IsNullOrEmpty(macAddress) ? Visibility.Visible : Visibility.Collapsed;
            Loaded += (s, e) => _pin.Focus();
        }

        public string MacAddress => _address.Text;

        /// <summary>
        /// The PIN entered; read it after ShowDialog returns true.
        /// </summary>
        public string Pin { get; private set; }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            Pin = _pin.Password;
            DialogResult = true;
        }
    }
}
