/*
 * A WPF dialog for entering or editing how a drive is reached: either Ethernet with IP address,
 * netmask, gateway and DHCP, or RTU over a serial port with port, address and baud rate. Each
 * bound property fills itself lazily, either from the passed DiscoveredDrive or from the local
 * network interface that the imported discovery service reports for it. Setters raise
 * PropertyChanged so the bindings refresh. Saving checks the inputs for the chosen protocol and
 * builds a new DiscoveredDrive. It then either replaces the drive in the discovery service's list,
 * or, in drive-settings mode, runs an asynchronous IP conflict check and writes the settings to
 * the drive when that check completes.
 */
namespace FenveZa.Comms.UI.Views
{
    using FenveZa.CommsServer;
    using FenveZa.Comms.UI.Helpers;
    using FenveZa.Comms.UI.Strings;
    using FenveZa.Core;
    using FenveZa.Services.Discovery;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    using T_BAUD_RATE = FenveZa.CommsServer.BaudRate.T_BAUD_RATE;
    using T_PROTOCOL = FenveZa.CommsServer.Protocol.T_PROTOCOL;
    using CommsAddress = FenveZa.Connection.CommsAddress;

    #region Public Classes and Structures

    /// <summary>
    /// Interaction logic for DrivePropertiesDialog.
    /// </summary>
    public partial class DrivePropertiesDialog : Window, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Defines the checker which is explicitly checking for IP address conflicts
        /// </summary>
        private ConnectionUpdateChecker _connectionUpdateChecker;

        /// <summary>
        /// Defines the current selected protocol
        /// </summary>
        private T_PROTOCOL? _selectedProtocol;

        /// <summary>
        /// Defines the available protocals
        /// </summary>
        private static IEnumerable<T_PROTOCOL> _availableProtocols;

        /// <summary>
        /// Defines the selected comm port
        /// </summary>
        private ComPortInformation _selectedCommPort;

        /// <summary>
        /// Defines the comm port address
        /// </summary>
        private int _comPortAddress;

        /// <summary>
        /// Defines the selected baud rate (as a string)
        /// </summary>
        private string _selectedBaudRateAsString;

        /// <summary>
        /// Defines the gateway
        /// </summary>
        private IPAddress _gateway;

        /// <summary>
        /// Defines the IP Address
        /// </summary>
        private IPAddress _ipAddress;

        /// <summary>
        /// Defines the netmask settings
        /// </summary>
        private IPAddress _netmask;

        /// <summary>
        /// Defines if dhcp is enabled
        /// </summary>
        private bool? _dhcpEnabled;

        /// <summary>
        /// The property changed event handler.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DrivePropertiesDialog"/> class.
        /// </summary>
        public DrivePropertiesDialog()
        {
            // Imports are satisfied before InitializeComponent because Gateway, Netmask and
            // NetworkInformation dereference _deviceDiscovery. With this constructor
            // DiscoveredDrive stays null, so the protocol defaults to ETHERNET and the COM port
            // address defaults to 1.
            IoC.SatisfyImports(this);
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrivePropertiesDialog"/> class.
        /// </summary>
        /// <param name="discoveredDrive">
        /// The discovered drive.
        /// </param>
        public DrivePropertiesDialog(DiscoveredDrive discoveredDrive)
        {
            IoC.SatisfyImports(this);
            // The drive is stored before the XAML is loaded so that the lazy getters can take
            // their defaults from it.
            this.DiscoveredDrive = discoveredDrive;

            // If a drive is passed we are updating
            if (discoveredDrive != null)
            {
                // IsUpdating makes SaveButtonClick remove this drive from the discovery list
                // before it adds the rebuilt one.
                this.IsUpdating = true;
            }

            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrivePropertiesDialog"/> class.
        /// </summary>
        /// <param name="discoveredDrive">
        /// The discovered drive.
        /// </param>
        /// <param name="isUpdatingDriveSettings">
        /// The is Updating Drive Settings.
        /// </param>
        public DrivePropertiesDialog(DiscoveredDrive discoveredDrive, bool isUpdatingDriveSettings)
        {
            IoC.SatisfyImports(this);
            this.DiscoveredDrive = discoveredDrive;
            // When true, saving goes through UpdateDriveSettings, which writes new IP settings to
            // the drive itself instead of only editing the discovery list.
            this.IsUpdatingDriveSettings = isUpdatingDriveSettings;

            // If a drive is passed we are updating
            this.IsUpdating = true;

            // Only the save-and-scan button sets this back to true, so a rescan after a successful
            // update happens only on that path.
            this.ScanForDrives = false;

            InitializeComponent();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: it combines the delegate and retries the compare-exchange until
            // no other thread changed _propertyChanged between the read and the write, so
            // concurrent subscriptions are not lost.
            add
            {
                PropertyChangedEventHandler originalHandler;
                PropertyChangedEventHandler currentHandler = this._propertyChanged;
                do
                {
                    originalHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(originalHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref this._propertyChanged, newHandler, originalHandler);
                }
                while (currentHandler != originalHandler);
            }

            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the list unchanged.
            remove
            {
                PropertyChangedEventHandler originalHandler;
                PropertyChangedEventHandler currentHandler = this._propertyChanged;
                do
                {
                    originalHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(originalHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref this._propertyChanged, newHandler, originalHandler);
                }
                while (currentHandler != originalHandler);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets DiscoveredDrive.
        /// </summary>
        public DiscoveredDrive DiscoveredDrive { get; set; }

        /// <summary>
        /// Gets or sets SelectedProtocol.
        /// </summary>
        public T_PROTOCOL? SelectedProtocol
        {
            get
            {
                // Defaults once, to the drive's protocol, or to ETHERNET when there is no drive;
                // the value is then cached, so later reads ignore the drive.
                if (!this._selectedProtocol.HasValue)
                {
                    this._selectedProtocol = this.DiscoveredDrive != null ? this.DiscoveredDrive.Protocol.Value : T_PROTOCOL.ETHERNET;
                }

                return this._selectedProtocol;
            }

            set
            {
                this._selectedProtocol = value;
                this.RaisePropertyChanged("SelectedProtocol");
                // IsRtuProtocol is derived from this property, so bindings on it must be told to
                // refresh as well.
                this.RaisePropertyChanged("IsRtuProtocol");
            }
        }

        /// <summary>
        /// Gets AvailableProtocols.
        /// </summary>
        public static IEnumerable<T_PROTOCOL> AvailableProtocols
        {
            get
            {
                // The list is static and shared by every dialog instance; setting it to null
                // brings back the default of ETHERNET and RTU on the next read.
                return _availableProtocols
                       ?? (_availableProtocols = new T_PROTOCOL[] { T_PROTOCOL.ETHERNET, T_PROTOCOL.RTU });
            }

            set
            {
                _availableProtocols = value;
            }
        }

        /// <summary>
        /// Gets AvailableComPorts.
        /// </summary>
        public List<ComPortInformation> AvailableComPorts
        {
            get
            {
                // Each read calls ComPortHelper.GetPorts again, so ComPortsAvailable and
                // SelectedCommPort each query the ports afresh.
                return ComPortHelper.GetPorts();
            }
        }

        /// <summary>
        /// Gets or sets SelectedCommPort.
        /// </summary>
        public ComPortInformation SelectedCommPort
        {
            get
            {
                // Picks the available port whose PortNumber equals the drive's ComPort. The result
                // stays null if that port is not present now or there is no drive, and the lookup
                // is retried on every read while it is null.
                if (this._selectedCommPort == null && this.DiscoveredDrive != null)
                {
                    this._selectedCommPort =
                        this.AvailableComPorts.FirstOrDefault(x => x.PortNumber == this.DiscoveredDrive.Protocol.ComPort);
                }

                return this._selectedCommPort;
            }

            set
            {
                this._selectedCommPort = value;
                this.RaisePropertyChanged("SelectedCommPort");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsRtuProtocol.
        /// </summary>
        public bool IsRtuProtocol
        {
            get
            {
                return this.SelectedProtocol == T_PROTOCOL.RTU;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ComPortsAvailable.
        /// </summary>
        public bool ComPortsAvailable
        {
            get
            {
                return this.AvailableComPorts.Count > 0;
            }
        }

        /// <summary>
        /// Gets or sets ComPortAddress.
        /// </summary>
        public int ComPortAddress
        {
            get
            {
                // Zero marks the value as unset: the next read replaces it with the drive's
                // primary address, or with 1 when there is no drive. So setting 0 falls back to
                // one of those on the following read.
                if (this._comPortAddress == 0 && this.DiscoveredDrive != null)
                {
                    this._comPortAddress = this.DiscoveredDrive.Address.PrimaryAddressAsInteger;
                }
                else if (this._comPortAddress == 0)
                {
                    this._comPortAddress = 1;
                }

                return this._comPortAddress;
            }

            set
            {
                this._comPortAddress = value;
                this.RaisePropertyChanged("ComPortAddress");
            }
        }

        /// <summary>
        /// Gets AvailableBaudRates.
        /// </summary>
        public List<string> AvailableBaudRates
        {
            get
            {
                // Passing false leaves out the "All" entry, so the list holds only real rates.
                return GetBaudRates(false);
            }
        }

        /// <summary>
        /// Gets SelectedBaudRate.
        /// </summary>
        public T_BAUD_RATE SelectedBaudRate
        {
            get
            {
                var rates = default(T_BAUD_RATE);
                // Converts the bound text back to the enum. Text that matches none of these cases
                // yields default(T_BAUD_RATE).
                switch (this.SelectedBaudRateAsString)
                {
                    case "19200":
                        rates = T_BAUD_RATE.BAUD_19200;
                        break;
                    case "115200":
                        rates = T_BAUD_RATE.BAUD_115200;
                        break;
                    case "38400":
                        rates = T_BAUD_RATE.BAUD_38400;
                        break;
                    case "57600":
                        rates = T_BAUD_RATE.BAUD_57600;
                        break;
                    default:
                        break;
                }

                return rates;
            }
        }

        /// <summary>
        /// Gets or sets SelectedBaudRateAsString.
        /// </summary>
        public string SelectedBaudRateAsString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._selectedBaudRateAsString) && this.DiscoveredDrive != null)
                {
                    // Strips the enum name to digits, e.g. BAUD_57600 becomes "57600", the same
                    // form GetBaudRates produces and the switch above expects.
                    this._selectedBaudRateAsString = this.DiscoveredDrive.Protocol.BaudRate.ToString().Replace("BAUD_", "");
                }

                // Falls back to "19200" when nothing is set, without storing it, so the drive's
                // rate can still be picked up on a later read.
                return !string.IsNullOrEmpty(this._selectedBaudRateAsString) ? this._selectedBaudRateAsString : "19200";
            }
            set
            {
                this._selectedBaudRateAsString = value;
                this.RaisePropertyChanged("SelectedBaudRateAsString");
            }
        }

        /// <summary>
        /// Gets or sets IpAddress.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                if (this._ipAddress == null && this.Gateway != IPAddress.None)
                {
                    byte[] bytes = this.Gateway.GetAddressBytes();
                    bytes[3] = (byte)(bytes[3] + 1);
                    if (bytes[3] == 0)
                    {
                        bytes[2] = (byte)(bytes[2] + 1);
                        if (bytes[2] == 0)
                        {
                            bytes[1] = (byte)(bytes[1] + 1);
                            if (bytes[1] == 0)
                            {
                                bytes[0] = (byte)(bytes[0] + 1);
                            }
                        }
                    }

                    // The suggestion is cached, so it no longer follows Gateway once it has been
                    // computed.
                    this._ipAddress = new IPAddress(bytes);
                }
                else if (this._ipAddress == null)
                {
                    // Nothing is cached here, so a gateway that becomes known later can still
                    // produce a suggestion.
                    return IPAddress.None;
                }

                return this._ipAddress;
            }

            set
            {
                this._ipAddress = value;
                this.RaisePropertyChanged("IpAddress");
            }
        }

        /// <summary>
        /// Gets or sets Netmask.
        /// </summary>
        public IPAddress Netmask
        {
            get
            {
                // Until a value is set, every read queries the interface again and returns the
                // IPv4 mask of its last unicast address, or IPAddress.None when there is no
                // interface.
                if (this._netmask == null)
                {
                    var subnetMask = IPAddress.None;
                    var networkInterface = this._deviceDiscovery.NetworkInterface(this.DiscoveredDrive);
                    if (networkInterface != null)
                    {
                        var property = networkInterface.GetIPProperties().UnicastAddresses.Last();
                        if (property != null)
                        {
                            subnetMask = property.IPv4Mask;
                        }
                    }

                    return subnetMask;
                }

                return this._netmask;
            }

            set
            {
                _netmask = value;
                this.RaisePropertyChanged("Netmask");
            }
        }

        /// <summary>
        /// Gets or sets Gateway.
        /// </summary>
        public IPAddress Gateway
        {
            get
            {
                if (this._gateway == null)
                {
                    var gateway = IPAddress.None;

                    // Until a value is set, the default is the unicast address of the PC's own
                    // interface toward the drive, taken from the last unicast entry. IpAddress
                    // builds its suggestion from this value.
                    var networkInterface = this._deviceDiscovery.NetworkInterface(this.DiscoveredDrive);
                    if (networkInterface != null)
                    {
                        var property = networkInterface.GetIPProperties().UnicastAddresses.Last();
                        if (property != null)
                        {
                            gateway = property.Address;
                        }
                    }

                    return gateway;
                }

                return this._gateway;
            }

            set
            {
                _gateway = value;
                this.RaisePropertyChanged("Gateway");
            }
        }

        /// <summary>
        /// Gets or sets DhcpEnabled.
        /// </summary>
        public bool? DhcpEnabled
        {
            get
            {
                if (!this._dhcpEnabled.HasValue)
                {
                    // The default is not stored: it is the drive's DHCP flag, or false when there
                    // is no drive.
                    return this.DiscoveredDrive != null ? this.DiscoveredDrive.Address.DhcpEnabled : false;
                }

                return this._dhcpEnabled;
            }

            set
            {
                this._dhcpEnabled = value;
                this.RaisePropertyChanged("DhcpEnabled");
            }
        }

        /// <summary>
        /// Gets MACAddress.
        /// </summary>
        public string MACAddress
        {
            get
            {
                // Reads the drive directly, so this needs DiscoveredDrive to be set.
                return this.DiscoveredDrive.Address.MACAddress;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ScanForDrives.
        /// </summary>
        public bool ScanForDrives { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUpdating.
        /// </summary>
        public bool IsUpdating { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUpdatingDriveSettings.
        /// </summary>
        public bool IsUpdatingDriveSettings { get; set; }

        /// <summary>
        /// Gets NetworkInformation.
        /// </summary>
        public string NetworkInformation
        {
            get
            {
                string networkInformation = "";

                var networkInterface = this._deviceDiscovery.NetworkInterface(this.DiscoveredDrive);
                if (networkInterface != null)
                {
                    var property = networkInterface.GetIPProperties().UnicastAddresses.Last();
                    if (property != null)
                    {
                        networkInformation = string.Format(": {0} ({1} {2}, {3} {4})", networkInterface.Name, SR.NetworkAddress, property.Address, SR.SubnetMask, property.IPv4Mask);
                    }
                }

                return networkInformation;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The baud rates available.
        /// </summary>
        /// <param name="includeAll">
        /// The include all.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static List<string> GetBaudRates(bool includeAll)
        {
            List<string> baudRates = new List<string>();
            if (includeAll)
            {
                // "All" comes first, ahead of the rates, when includeAll is true.
                baudRates.Add("All");
            }

            // Rates appear in the enum's declaration order, each with the "BAUD_" prefix removed.
            foreach (var baudRate in Enum.GetValues(typeof(T_BAUD_RATE)).Cast<T_BAUD_RATE>().ToList())
            {
                var strRate = baudRate.ToString();
                strRate = strRate.Replace("BAUD_", "");
                baudRates.Add(strRate);
            }

            return baudRates;
        }


        /// <summary>
        /// Checks the new connection settings before they are written to the drive.
        /// </summary>
        private void UpdateDriveSettings()
        {
            // The spinner replaces the form while the check runs; the completion handler brings
            // the form back on failure.
            this.ProgressSpinner.Visibility = Visibility.Visible;
            this.MainContent.Visibility = Visibility.Hidden;

            // A new checker is made on each call, and the completion handler reads its status
            // through this field, so the field must point at the checker that raises the event.
            this._connectionUpdateChecker = new ConnectionUpdateChecker();
            this._connectionUpdateChecker.ConnectionUpdateCheckCompleted += this.ConnectionUpdateCheckerConnectionUpdateCheckCompleted;

            // The drive's current address is stored with parentheses, so they are stripped before
            // parsing; IPAddress.Parse throws if the remaining text is not an address.
            var address = this.DiscoveredDrive.Address.PrimaryAddressAsString.Replace("(", "").Replace(")", "");
            var driveIpAddress = IPAddress.Parse(address);
            var driveNetmask = IPAddress.Parse(this.DiscoveredDrive.Address.Netmask);
            var networkInterface = this._deviceDiscovery.NetworkInterface(this.DiscoveredDrive);

            // Passes the new address and mask together with the drive's current ones and the
            // interface; the outcome arrives later through ConnectionUpdateCheckCompleted.
            this._connectionUpdateChecker.CheckNewConnectionStatus(this.IpAddress, this.Netmask, driveIpAddress, driveNetmask, networkInterface);
        }

        /// <summary>
        /// The connection update checker connection update check completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ConnectionUpdateCheckerConnectionUpdateCheckCompleted(object sender, EventArgs e)
        {
            // Only a check without conflicts leads to writing the settings. The drive is
            // identified by its MAC address, and a null DhcpEnabled is sent as false.
            if (this._connectionUpdateChecker.ConnectionCheckStatus == ConnectionCheckStatus.ConnectionOk)
            {
                bool isDhcpEnabled = this.DhcpEnabled ?? false;
                var result = this._deviceDiscovery.ConfigureDriveSettings(this.DiscoveredDrive, this.IpAddress, this.DiscoveredDrive.Address.MACAddress, isDhcpEnabled, this.Netmask, this.Gateway);
                if (result)
                {
                    // Setting DialogResult to true closes the dialog and reports success to the
                    // caller of ShowDialog.
                    this.DialogResult = true;
                    if (this.ScanForDrives)
                    {
                        // A rescan happens only on the save-and-scan path, which leaves
                        // ScanForDrives true.
                        this._deviceDiscovery.StartDiscovery(null, DiscoveryOptions.UseLastResults, DeviceMonitoringOptions.MonitorDeviceStatus);
                    }
                }
                else
                {
                    // On a failed write the form is shown again with the error, so the user can
                    // edit and retry.
                    this.ErrorMessage.Text = "Error updating IP address.";
                    this.ErrorMessage.Visibility = Visibility.Visible;
                    this.ProgressSpinner.Visibility = Visibility.Hidden;
                    this.MainContent.Visibility = Visibility.Visible;
                }
            }
            else if (this._connectionUpdateChecker.ConnectionCheckStatus == ConnectionCheckStatus.IpAddressConflict)
            {
                // An IP address conflict keeps the dialog open and shows the localized conflict
                // message.
                this.ErrorMessage.Text = SR.ErrorMessageText_IPAddressConflict;
                this.ErrorMessage.Visibility = Visibility.Visible;
                this.ProgressSpinner.Visibility = Visibility.Hidden;
                this.MainContent.Visibility = Visibility.Visible;
            }
            else if (this._connectionUpdateChecker.ConnectionCheckStatus == ConnectionCheckStatus.InvalidIpAddress)
            {
                ErrorMessage.Text = SR.ErrorMessageText_InvalidIPAddress;
                ErrorMessage.Visibility = Visibility.Visible;
                this.ProgressSpinner.Visibility = Visibility.Hidden;
                this.MainContent.Visibility = Visibility.Visible;
            }

            // IsUpdating is cleared whatever the outcome of the check.
            this.IsUpdating = false;
        }

        /// <summary>
        /// The save sacan for drives button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void SaveSacanForDrivesButtonClick(object sender, RoutedEventArgs e)
        {
            // The flag is set before delegating; SaveButtonClick clears it again on any validation
            // failure.
            this.ScanForDrives = true;
            this.SaveButtonClick(sender, e);
        }

        /// <summary>
        /// The save button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            // Validation depends on the protocol: RTU needs ports, a selected port and a nonzero
            // address, while Ethernet needs an IP address other than IPAddress.None.
            if (SelectedProtocol == T_PROTOCOL.RTU)
            {
                if (!this.ComPortsAvailable)
                {
                    // With no serial ports at all, the dialog closes with false instead of showing
                    // an error.
                    this.ScanForDrives = false;
                    this.DialogResult = false;
                    return;
                }

                if (this.SelectedCommPort == null || this.ComPortAddress == 0)
                {
                    this.ScanForDrives = false;
                    this.ErrorMessage.Visibility = Visibility.Visible;
                    return;
                }
            }
            else
            {
                if (this.IpAddress == IPAddress.None)
                {
                    this.ScanForDrives = false;
                    this.ErrorMessage.Visibility = Visibility.Visible;
                    return;
                }
            }

            // RTU drives are addressed by ComPortAddress, Ethernet drives by the IP address text
            // with option 0.
            var address = this.IsRtuProtocol ? CommsAddress.CreateRTUAddress(Convert.ToInt32(this.ComPortAddress)) : CommsAddress.CreateIPAddressWithOption(this.IpAddress.ToString(), 0);
            // For RTU the protocol takes the selected port number and the baud rate parsed from
            // SelectedBaudRateAsString.
            var protocol = SelectedProtocol == T_PROTOCOL.ETHERNET ? Protocol.EthernetProtocol() : Protocol.RTUProtocol(Convert.ToInt32(this.SelectedCommPort.PortNumber), this.SelectedBaudRate);
            var discoveredDrive = new DiscoveredDrive(protocol, address);

            // In drive-settings mode the discovery list is left untouched here, and the dialog
            // stays open until the asynchronous check completes.
            if (this.IsUpdatingDriveSettings)
            {
                this.UpdateDriveSettings();
                return;
            }

            if (this.IsUpdating)
            {
                // The old entry is removed first so the list does not hold both the old and the
                // rebuilt drive.
                this._deviceDiscovery.RemoveDiscoveredDrive(this.DiscoveredDrive);
            }

            // The rebuilt drive is added with the default discovery status.
            this._deviceDiscovery.AddDiscoveredDrive(discoveredDrive, default(DriveDiscoveryStatus));
            this.DialogResult = true;
        }

        /// <summary>
        /// The btn cancel click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            // Cancelling clears ScanForDrives so the caller does not rescan.
            this.ScanForDrives = false;
            this.DialogResult = false;
        }

        /// <summary>
        /// Call a method when a property is changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // A local copy is taken so that an unsubscribe on another thread between the null
            // check and the call cannot leave a null handler.
            PropertyChangedEventHandler handler = this._propertyChanged;

            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);

                handler(this, e);
            }
        }

        #endregion

        /// <summary>
        /// This is a MEF import that IoC.SatisfyImports fills in every constructor; the network
        /// properties and every save path depend on it.
        /// </summary>
        [Import]
        private IDeviceDiscovery _deviceDiscovery;

    }

    #endregion
}
