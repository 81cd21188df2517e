/*
 * Modal window that wraps DiscoverySettingsControl, with Settings passing straight through to that
 * control. The Apply, Apply-and-scan and Cancel handlers validate the settings where needed, then
 * set ScanForDrives and DialogResult, which closes the dialog so the caller can read them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for DiscoverySettingsDialog.xaml
    /// </summary>
    public partial class DiscoverySettingsDialog : Window
    {
        /// <summary>
        /// Read by the caller after the dialog closes, and set only by the button handlers.
        /// </summary>
        public bool ScanForDrives { get; private set; }

        public bool ShowScanOnStartCheckbox { get; set; } = false;

        public bool ScanOnStart { get; set; } = false;

        public bool ShowApplyAndScanForDrivesButton { get; set; } = false;

        public DiscoverySettings Settings
        {
            get
            {
                return settingsControl.Settings;
            }
            set
            {
                settingsControl.Settings = value;
            }
        }

        public DiscoverySettingsDialog()
        {
            InitializeComponent();
            // The dialog is its own data context, so bindings in the XAML can reach these
            // properties.
            DataContext = this;
        }

        public DiscoverySettingsDialog(DiscoverySettings settings) : this()
        {
            Settings = settings;
        }

        private void ApplyAndScanButtonClick(object sender, RoutedEventArgs e)
        {
            // Only want this handler to be called when setting up the enhanced communications dialog when we have the 'Scan now' button, otherwise no point in there being an 'apply and scan' button.
            if (!this.Validate())
            {
                return;
            }

            this.ScanForDrives = true;
            this.DialogResult = true;
        }

        private void ApplyButtonClick(object sender, RoutedEventArgs e)
        {
            if (!this.Validate())
            {
                return;
            }

            // If the apply-and-scan button is hidden, Apply also requests a scan. If that button
            // is shown, Apply leaves ScanForDrives false.
            this.ScanForDrives = !this.ShowApplyAndScanForDrivesButton;
            this.DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.ScanForDrives = false;
            this.DialogResult = false;
        }

        private bool Validate()
        {
            string errorMessage;
            // Passing true makes the control show its own error box, and a failed check keeps the
            // dialog open.
            return settingsControl.Validate(true, out errorMessage) == DiscoverySettings.ValidationResult.Ok;
        }


    }
}
