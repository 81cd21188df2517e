/*
 * Drives a dialog that changes a drive's IP address. The view model shows the address, netmask,
 * gateway and DHCP flag, reading each from device parameters until the user sets it.
 * ContinueUpdateExecute starts a ConnectionUpdateChecker. That checker rejects addresses outside
 * the current subnet and pings the new address to find conflicts. It then raises its completion
 * event. If the check succeeds, the new address is written to the drive, the drive is reset, and
 * the connection manager is pointed at the new address. The dialog is closed through
 * CloseDialogEvent.
 */
using System;
using System.Linq.Expressions;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Input;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Windows;
using FenveZa.Virgo.Drive.UniM.Strings;

namespace FenveZa.Virgo.Drive.UniM.UI.ConnectionChange.ViewModel
{
    /// <summary>
    /// View model behind the connection-change dialog. It works on one device, given in the
    /// constructor.
    /// </summary>
    public class ConnectionChangeDialogViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Device whose network parameters are read and written. It is never null once constructed.
        /// </summary>
        private IDevice _device;
        private ConnectionSettings _connectionSettings;
        /// <summary>
        /// Checker for the current update attempt. Each Continue creates a new one, and the
        /// completion handler reads its status.
        /// </summary>
        private ConnectionUpdateChecker _connectionUpdateChecker;
        private IPAddress _ipAddress;
        private IPAddress _netmask;
        private IPAddress _gateway;
        /// <summary>
        /// Each of these backing fields stays null until the view sets its property. Until then,
        /// the getters read the value from the device.
        /// </summary>
        private bool? _dhcpEnabled;
        private string errorMessageText;
        private bool isUpdating;

        #endregion

        #region Properties

        public IPAddress IPAddress
        {
            get
            {
                // With no value set, the address is parsed from device parameter 2,6 on every
                // read. A value that is not a valid address text makes Parse throw.
                if (_ipAddress == null)
                {
                    return System.Net.IPAddress.Parse(_device.Parameter(2, 6).Value.ToString());
                }
                return _ipAddress;

            }
            set
            {
                _ipAddress = value;
                RaisePropertyChanged(() => this.IPAddress);
            }
        }

        public IPAddress Netmask
        {
            get
            {
                if (_netmask == null)
                {
                    // Same fallback as IPAddress, using parameter 2,7.
                    return System.Net.IPAddress.Parse(_device.Parameter(2, 7).Value.ToString());
                }
                return _netmask;
            }
            set
            {
                _netmask = value;
                RaisePropertyChanged(() => this.Netmask);
            }
        }

        public IPAddress Gateway
        {
            get
            {
                if (_gateway == null)
                {
                    // Same fallback as IPAddress, using parameter 2,8.
                    return System.Net.IPAddress.Parse(_device.Parameter(2, 8).Value.ToString());
                }
                return _gateway;
            }
            set
            {
                _gateway = value;
                RaisePropertyChanged(() => this.Gateway);
            }
        }

        public bool? DhcpEnabled
        {
            get
            {
                if (_dhcpEnabled == null)
                {
                    // The parameter value is cast to double, and any non-zero value reads as true.
                    return Convert.ToBoolean((double)_device.Parameter(2, 5).Value);
                }
                return _dhcpEnabled;
            }
            set
            {
                _dhcpEnabled = value;
                RaisePropertyChanged(() => this.DhcpEnabled);
            }
        }

        public string ErrorMessageText
        {
            get { return errorMessageText; }
            set
            {
                errorMessageText = value;
                RaisePropertyChanged(() => this.ErrorMessageText);
            }
        }

        public bool IsUpdating
        {
            // Bound by the view to show that a check is in progress. It is set before the check
            // starts and cleared on every completion path.
            get { return isUpdating; }
            set
            {
                isUpdating = value;
                RaisePropertyChanged(() => this.IsUpdating);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the dialog should close, either on Cancel or after a successful update.
        /// </summary>
        public event EventHandler CloseDialogEvent;

        #endregion

        #region Commands

        public ICommand CancelUpdateCommand
        {
            // Each read builds a new DelegateCommand around the same method.
            get { return new DelegateCommand(this.CancelUpdateExecute); }
        }

        public ICommand ContinueUpdateCommand
        {
            get { return new DelegateCommand(this.ContinueUpdateExecute); }
        }

        #endregion

        #region Constructor & Initialization

        public ConnectionChangeDialogViewModel(IDevice device)
        {
            Requires.NotNull(device, "device");
            this._device = device;
            // Connection settings are taken from the device's value provider and may be null if
            // the provider has none.
            this._connectionSettings = this.GetConnectionSettingsFromDevice(device);

        }


        #endregion

        #region Private Methodes

        private void CancelUpdateExecute()
        {
            // Cancel only asks the view to close and writes nothing to the device.
            if (this.CloseDialogEvent != null)
            {
                this.CloseDialogEvent.Invoke(this, EventArgs.Empty);
            }
        }

        private void ContinueUpdateExecute()
        {
            IsUpdating = true;

            // The completion event can fire before CheckNewConnectionStatus returns, for an
            // address outside the subnet. The handler must therefore be attached first.
            this._connectionUpdateChecker = new ConnectionUpdateChecker();
            this._connectionUpdateChecker.ConnectionUpdateCheckCompleted += connectionUpdateChecker_ConnectionUpdateCheckCompleted;
            // The current address always comes from the device parameter, not from the edited
            // field. The subnet check is then made against what the drive uses now.
            this._connectionUpdateChecker.CheckNewConnectionStatus(this.IPAddress,
                System.Net.IPAddress.Parse(this._device.Parameter(2, 6).Value.ToString()),
                this.Netmask);
        }

        private void connectionUpdateChecker_ConnectionUpdateCheckCompleted(object sender, EventArgs e)
        {
            if (this._connectionUpdateChecker.ConnectionCheckStatus == ConnectionCheckStatus.ConnectionOK)
            {
                // Settings are read before the write and reset, so their address still points at
                // the old connection.
                var oldConnectionSettings = this.GetConnectionSettingsFromDevice(this._device);

                byte[] ipAddressBytes = this.IPAddress.GetAddressBytes();
                // Attention: we need to maintain the order of the bytes, thus not using BitConverter.ToInt32
                int intValue = ipAddressBytes[0] << 24 |
                               ipAddressBytes[1] << 16 |
                               ipAddressBytes[2] << 8 |
                               ipAddressBytes[3];


                // The parameter that DhcpEnabled falls back to is set to 0 before the new address
                // is written and the drive is reset. The new address is therefore applied as a
                // fixed setting.
                this._device.Parameter(2, 5).SetValue(new PValue(0));
                this._device.Parameter(2, 6).SetValue(new PValue(intValue));
                this._device.Reset();
                
                
                // Only the IP changes; the slot of the old address is kept. This assumes
                // GetConnectionSettingsFromDevice returned settings.
                var newConnectionSettings = new CommsAddress(this.IPAddress, oldConnectionSettings.Address.Slot);

                IoC.GetInstance<IConnectionManager>().UpdateConnectionSettings(oldConnectionSettings.Address, newConnectionSettings);

                this.IsUpdating = false;

                
                if (this.CloseDialogEvent != null)
                {
                    this.CloseDialogEvent.Invoke(this, EventArgs.Empty);
                }
            }
            else if (this._connectionUpdateChecker.ConnectionCheckStatus == ConnectionCheckStatus.IPAddressConflict)
            {
                // A conflict keeps the dialog open and shows the message so the user can pick
                // another address.
                this.ErrorMessageText = SR.ErrorMessageText_IPAddressConflict;
                this.IsUpdating = false;

                RaisePropertyChanged(() => this.ErrorMessageText);
                RaisePropertyChanged(() => this.IsUpdating);
            }
            else if (this._connectionUpdateChecker.ConnectionCheckStatus == ConnectionCheckStatus.InvalidIPAddress)
            {
                // An address outside the current subnet also keeps the dialog open with its own
                // message.
                this.ErrorMessageText = SR.ErrorMessageText_InvalidIPAddress;

                this.IsUpdating = false;
            }

            // This clears the busy state for any status, including one not handled above.
            this.IsUpdating = false;
        }

        /// <summary>
        /// Returns settings from a value provider that is a connection, or one that provides
        /// settings. Any other provider gives null.
        /// </summary>
        private ConnectionSettings GetConnectionSettingsFromDevice(IDevice device)
        {
            ConnectionSettings connectionSettings = null;

            var valueProvider = device.ValueProvider;

            if (valueProvider is IConnection)
            {
                connectionSettings = ((IConnection)valueProvider).Settings;
            }
            else if (valueProvider is IConnectionSettingsProvider)
            {
                connectionSettings = ((IConnectionSettingsProvider)valueProvider).Settings;
            }
            return connectionSettings;
        }

        #endregion
    }


    /// <summary>
    /// Result of a connection check. A check starts at ConnectionOK and is only ever downgraded.
    /// </summary>
    public enum ConnectionCheckStatus
    {
        InvalidIPAddress = 0,
        IPAddressConflict = 1,
        ConnectionOK = 2
    }

    /// <summary>
    /// Checks a proposed IP address in two steps: a subnet comparison, then a ping. It reports the
    /// outcome through ConnectionUpdateCheckCompleted and ConnectionCheckStatus.
    /// </summary>
    public class ConnectionUpdateChecker
    {
        #region Private Fields

        /// <summary>
        /// Address under test, kept so the ping callback can compare it with the reply's source.
        /// </summary>
        private IPAddress _newIpAddress;

        #endregion

        #region Public Events

        public event EventHandler ConnectionUpdateCheckCompleted;

        #endregion

        #region Public Properties

        public ConnectionCheckStatus ConnectionCheckStatus { get; set; }

        #endregion

        #region Public Methodes

        /// <summary>
        /// The status is reset to ConnectionOK on each call, so a checker can be reused.
        /// </summary>
        public void CheckNewConnectionStatus(IPAddress newIpAddress, IPAddress oldIpAddress, IPAddress subnetMask)
        {
            this.ConnectionCheckStatus = ConnectionCheckStatus.ConnectionOK;
            this._newIpAddress = newIpAddress;

            IPAddress oldNetworkAddress = GetNetworkAddress(oldIpAddress, subnetMask);

            if (oldNetworkAddress.Address != (this._newIpAddress.Address & subnetMask.Address))
            {
                this.ConnectionCheckStatus = ConnectionCheckStatus.InvalidIPAddress;

                if (this.ConnectionUpdateCheckCompleted != null)
                {
                    // An invalid address completes synchronously and no ping is sent.
                    this.ConnectionUpdateCheckCompleted.Invoke(this, EventArgs.Empty);
                }
            }

            if (this.ConnectionCheckStatus == ConnectionCheckStatus.ConnectionOK)
            {
                Ping pingSender = new Ping();
                AutoResetEvent waiter = new AutoResetEvent(false);
                // The ping waits up to 12 seconds and sends a 32-byte ASCII payload with TTL 64
                // and no fragmentation.
                int timeout = 12000;
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
                PingOptions options = new PingOptions(64, dontFragment: true);

                pingSender.PingCompleted += new PingCompletedEventHandler(this.pingSender_PingCompleted);

                // The wait handle is passed only as the user token. Completion is reported through
                // pingSender_PingCompleted.
                pingSender.SendAsync(newIpAddress, timeout, buffer, options, waiter);

            }
            
        }

        private void pingSender_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            PingReply reply = e.Reply;
            // A reply from the new address means a device already uses it. A missing reply, such
            // as a timeout, leaves the status at ConnectionOK.
            if (reply != null && reply.Address.ToString() == this._newIpAddress.ToString())
            {
                this.ConnectionCheckStatus = ConnectionCheckStatus.IPAddressConflict;
            }

            // The completion event is raised here whatever the outcome, after the status has been
            // set.
            if (ConnectionUpdateCheckCompleted != null)
            {
                this.ConnectionUpdateCheckCompleted.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methodes

        //This method checks all available usable interfaces for the given ip to get the appropriate NI
        private static NetworkInterface GetNetworkInterfaceForAddress(IPAddress address)
        {
            NetworkInterface adapterToUse = null;
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                const NetworkInterfaceComponent desiredVersion = NetworkInterfaceComponent.IPv4;
                if (adapter.Supports(desiredVersion) && adapter.OperationalStatus == OperationalStatus.Up &&
                    adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    //Get the Ip Properties of this network interface
                    IPInterfaceProperties interfaceProperties = adapter.GetIPProperties();
                    if (interfaceProperties.UnicastAddresses != null)
                    {
                        foreach (UnicastIPAddressInformation unicastAddress in interfaceProperties.UnicastAddresses)
                        {
                            IPAddress subnetMask = unicastAddress.IPv4Mask;
                            bool isIpv4 = unicastAddress.Address.AddressFamily ==
                                          System.Net.Sockets.AddressFamily.InterNetwork;
                            // Only IPv4 entries with a real mask are compared, because
                            // GetNetworkAddress masks byte by byte.
                            if (isIpv4 && !ReferenceEquals(subnetMask, IPAddress.None))
                            {
                                IPAddress desiredValue = GetNetworkAddress(address, unicastAddress.IPv4Mask);
                                IPAddress actualValue = GetNetworkAddress(unicastAddress.Address,
                                    unicastAddress.IPv4Mask);

                                // The first adapter whose network matches wins, and both loops
                                // stop.
                                if (desiredValue.Equals(actualValue))
                                {
                                    adapterToUse = adapter;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (adapterToUse != null)
                {
                    break;
                }
            }
            return adapterToUse;
        }

        public static IPAddress GetNetworkAddress(IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & subnetMaskBytes[i]);
            }
            return new IPAddress(broadcastAddress);
        }

        #endregion

    }
}
