using System.Windows;
using System.Windows.Controls;

using FenveZa.Comms.Discovery;
using FenveZa.Services.Discovery;
using FenveZa.Comms.UI.ViewModels;

namespace FenveZa.Comms.UI.Views
{
	/// <summary>
	/// Interaction logic for DiscoverySettingsDialog.xaml
	/// </summary>
	public partial class DiscoverySettingsDialog : Window
	{
        private DiscoverySettingsDialogViewModel _vm;

		#region Constructors
		/// <summary>
        /// Initializes a new instance of the DiscoverySettingsDialog class.
        /// </summary>
		public DiscoverySettingsDialog()
		{
			// Required to initialize variables
			InitializeComponent();

            // Set the dialog's owner to the main application's window
            Owner = System.Windows.Application.Current.MainWindow;

            _vm = new DiscoverySettingsDialogViewModel(null);
            DataContext = _vm;

            // Closing from the title bar leaves this false. The tab sync must run after
            // DataContext is set, because it reads each tab's inherited DataContext.
            ScanForDrives = false;
            OnCheckboxChanged(this, null);
		}

        /// <summary>
        /// Initializes a new instance of the DiscoverySettingsDialog class, specifying initial settings (typically from a file).
        /// </summary>
        /// <param name="settings">Settings with which to pre-populate the dialog.</param>
        public DiscoverySettingsDialog(DiscoverySettings settings)
        {
            // Required to initialize variables
            InitializeComponent();

            // Set the dialog's owner to the main application's window
            Owner = System.Windows.Application.Current.MainWindow;

            _vm = new DiscoverySettingsDialogViewModel(settings);
            DataContext = _vm;

            ScanForDrives = false;
            OnCheckboxChanged(this, null);
        }
		#endregion //Constructors
       
        #region Properties

        
        /// <summary>
        /// Gets a value indicating whether the DiscoverySettingsDialog box was closed by the "Save and Scan For Drives" button being pressed.
        /// </summary>
        public bool ScanForDrives { get; private set; }

        /// <summary>
        /// Forwards to the view model, whose value the XAML binds to the scan-on-start checkbox's
        /// Visibility.
        /// </summary>
        public bool ShowScanOnStartCheckbox
        {
            get
            {
                return _vm.ShowScanOnStartCheckbox;
            }
            set
            {
                _vm.ShowScanOnStartCheckbox = value;
            }
        }

        /// <summary>
        /// Forwards to the view model, whose value the XAML binds to the Save and Scan For Drives
        /// button's Visibility.
        /// </summary>
        public bool ShowApplyAndScanForDrivesButton
        {
            get
            {
                return _vm.ShowApplyAndScanForDrivesButton;
            }
            set
            {
                _vm.ShowApplyAndScanForDrivesButton = value;
            }
        }
        

        public DiscoverySettings Settings
        {
            get
            {
                return _vm.ConnectionSettings;
            }

            set
            {
                _vm.ConnectionSettings = value;
            }
        }
        #endregion //Properties

        #region Event Handlers

        private void OnCheckboxChanged(object sender, RoutedEventArgs e)
        {
            // Tabs are visited in XAML order, so RTU wins when both link types are enabled; if
            // neither is, the current selection stays. Every tab needs a non-null Tag, or ToString
            // throws.
            foreach (var item in MainTabControl.Items)
            {
                var tabComponent = (TabItem)item;

                if (tabComponent.Tag.ToString() == "ETH")
                {
                    // A null check state counts as unchecked.
                    if (((DiscoverySettingsDialogViewModel)tabComponent.DataContext).IsEthernetEnabled ?? false)
                    {
                        tabComponent.IsSelected = true;
                        break;
                    }
                }
                if (tabComponent.Tag.ToString() == "RTU")
                {
                    if (((DiscoverySettingsDialogViewModel)tabComponent.DataContext).IsRtuEnabled ?? false)
                    {
                        tabComponent.IsSelected = true;
                        break;
                    }
                }
            }
        }

		private void SaveScanForDrivesButtonClick(object sender, RoutedEventArgs e)
		{
			DiscoverySettingsDialogViewModel vm = (DiscoverySettingsDialogViewModel)DataContext;
			// Settings are saved before the dialog closes, as in the plain Save path.
			vm.SaveSettingsExecute();
			
            // Set before DialogResult, which closes the dialog and lets the caller read this flag.
            ScanForDrives = true;
            DialogResult = true;
		}

        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            DiscoverySettingsDialogViewModel vm = (DiscoverySettingsDialogViewModel)DataContext;
            vm.SaveSettingsExecute();

            ScanForDrives = false;
            DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // The Cancel button has IsCancel, so pressing Esc also comes through here.
            ScanForDrives = false;
            DialogResult = false;
        }
        		#endregion //Event Handlers
	}
}
