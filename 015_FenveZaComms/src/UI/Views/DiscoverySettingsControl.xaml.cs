/*
 * Hosts the discovery settings editor. A dependency property receives a DiscoverySettings object
 * and passes it to a private view model bound to the control grid, and that view model also does
 * the validation. On load, the control picks its first tab from the scan flags, and the TwinCAT
 * AMS id text box sizes itself to fit its widest value.
 */
using System.Globalization;
using System.Linq;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for DiscoverySettingsControl.xaml
    /// </summary>
    public partial class DiscoverySettingsControl : UserControl
    {
        /// <summary>
        /// WPF does not run OnSettingsChanged for the default value, so the view model only
        /// receives settings once Settings is assigned.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            nameof(Settings),
            typeof(DiscoverySettings),
            typeof(DiscoverySettingsControl),
            new UIPropertyMetadata(DiscoverySettings.Default, OnSettingsChanged));

        private readonly DiscoverySettingsViewModel _vm;

        public DiscoverySettingsControl()
        {
            InitializeComponent();
            _vm = new DiscoverySettingsViewModel(null);
            this.controlGrid.DataContext = _vm;
            // The tab is chosen on Loaded so that a Settings value assigned after construction is
            // taken into account.
            Loaded += (sender, args) =>
            {
                if (Settings != null)
                {
                    // RTU off with Ethernet on selects tab 1, and Ethernet off with TwinCAT ADS on
                    // selects tab 3. Any other mix leaves the selection unchanged.
                    if (Settings.ScanRTU == false && Settings.ScanEthernet == true)
                    {
                        this.MainTabControl.SelectedIndex = 1;
                    }
                    else if (Settings.ScanEthernet == false && Settings.ScanTwinCATADS == true)
                    {
                        this.MainTabControl.SelectedIndex = 3;
                    }
                }
            };
        }

        public DiscoverySettings.ValidationResult Validate(bool showMsgBox, out string errorMessage)
        {
            var valid = this._vm.Validate(out errorMessage);
            // With showMsgBox set, any result other than Ok shows errorMessage in a modal box
            // first, and the result is still returned.
            if (showMsgBox && valid != DiscoverySettings.ValidationResult.Ok)
            {
                MessageBox.Show(errorMessage, Strings.SR.InvalidDiscoverySettingsTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return valid;
        }

        public DiscoverySettings Settings
        {
            get { return (DiscoverySettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        private static void OnSettingsChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            var source = (DiscoverySettingsControl)d;
            source._vm.ConnectionSettings = e.NewValue as DiscoverySettings;
        }

        private void TwinCATAMSId_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox comp)
            {
                // Measures six "000" groups joined by dots (23 characters) in this control's font
                // and DPI, so the box stays at least that wide plus 10 units.
                var test = new FormattedText(string.Join(".", Enumerable.Repeat("000", 6)), CultureInfo.CurrentUICulture, this.FlowDirection, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, this.Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                comp.MinWidth = test.Width + 10; // feels like we should add margin on to this as well but the resize doesn't account for thay correctly
            }
        }
    }
}
