namespace FenveZa.Comms.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Input;
    using FenveZa.Comms.Discovery;
    using FenveZa.Comms.Helpers;
    using FenveZa.CommsServer;
    using FenveZa.CommsServer.Utils;
    using FenveZa.Common.Utils;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;

    /// <summary>
    /// ViewModel for ip address editor control/dialog.
    /// </summary>
    internal class EthAddressEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Ping timeout in ms.
        /// </summary>
        private const int PingTimeout = 200;

        /// <summary>
        /// Batch ping timeout in ms.
        /// </summary>
        private const int QuickPingTimeout = 100;

        /// <summary>
        /// Time to wait after ip address changes before checking status.
        /// </summary>
        private const int DeferredPingTime = 100;

        /// <summary>
        /// Time to wait for CT Comms to come back after sending a changed ip address.
        /// </summary>
        private const int RetryWaitTime = 5000;

        /// <summary>
        /// The menu containing things like the IP address parameter.
        /// </summary>
        private const int EthernetConfigMenu = 2;

        /// <summary>
        /// The IP Address UP attribute.
        /// </summary>
        private const string IpAddressParameter = "IpAddress";

        /// <summary>
        /// Update helper.
        /// </summary>
        private EthernetAddressUpdater _updater;

        /// <summary>
        /// NetworkScanDevice describing the drive.
        /// </summary>
        private NetworkScanDevice _device;

        /// <summary>
        /// Backing variable for update command.
        /// </summary>
        private ICommand _updateCommand;

        /// <summary>
        /// Backing variable for retry CT Comms command.
        /// </summary>
        private ICommand _retryCommsCommand;

        /// <summary>
        /// Backing variable for update status field.
        /// </summary>
        private string _updateStatus;

        /// <summary>
        /// List of IPAddresses in use across the network.
        /// </summary>
        private List<IPAddress> _inUseAddresses;

        /// <summary>
        /// Whether the PC is currently performing an update or not.
        /// </summary>
        private bool _working;

        /// <summary>
        /// Whether the new IP address is available or not.
        /// </summary>
        private AvailabilityResult _availability;

        /// <summary>
        /// Whether to show the 'try again' button or not.
        /// </summary>
        private bool _showTryAgainButton;

        /// <summary>
        /// Backing variable for the IPAddress field.
        /// </summary>
        private IPAddress _ipAddress;

        /// <summary>
        /// Backing variable for the Netmask field.
        /// </summary>
        private IPAddress _netmask;

        /// <summary>
        /// Backing variable for the Gateway field
        /// </summary>
        private IPAddress _gateway;

        /// <summary>
        /// Whether the DHCP option is on or not.
        /// </summary>
        private bool _dhcpEnabled;

        /// <summary>
        /// Used to defer the number of milliseconds before checking status.
        /// </summary>
        private DeferredAction _deferredPing;

        /// <summary>
        /// Backing variable for a ping command.
        /// </summary>
        private ICommand _pingCommand;

        /// <summary>
        /// Whether construction has completed.
        /// </summary>
        private bool _initialised;

        /// <summary>
        /// Create the ViewModel.
        /// </summary>
        /// <param name="device">The NetworkScanDevice describing the drive.</param>
        /// <param name="inUseAddresses">List of IP addresses in use across the network.</param>
        public EthAddressEditorViewModel(NetworkScanDevice device, List<IPAddress> inUseAddresses)
        {
            this._device = device;
            this._inUseAddresses = inUseAddresses;
            _updater = new EthernetAddressUpdater();
            DoNVSave = true;
            // The ping is deferred so that rapid edits to IpAddress collapse into one check
            // DeferredPingTime after the last change, rather than a blocking ping per keystroke.
            _deferredPing = DeferredAction.Create(PingCheck);
            this.Warnings = new ObservableCollection<string>();

            CommsAddress currentAddress = device.CommsDiscoveredNode.Address;
            this.MACAddress = currentAddress.MACAddress;
            if (this.MACAddress == null)
            {
                // try getting the mac address from any option modules
                if (device is NetworkScanDrive)
                {
                    // From here on currentAddress may be the option module's address, so the
                    // netmask, gateway and DHCP values read below come from that module.
                    NetworkScanDrive drive = device as NetworkScanDrive;
                    foreach (IOptionNode optionNode in drive.CommsDiscoveredDrive.OptionModules)
                    {
                        // An option module is only trusted when its interface address matches the
                        // drive's own IP, so a module on another network does not supply the wrong
                        // MAC.
                        if (optionNode.InterfaceAddress != null && currentAddress.NetIPAddress.Equals(optionNode.InterfaceAddress.NetIPAddress))
                        {
                            // matched ip address of the option node with the ip address of the drive
                            currentAddress = optionNode.InterfaceAddress; // use address with mac address
                            this.MACAddress = currentAddress.MACAddress;
                            break;
                        }
                    }
                }
            }
            
            // This must be set before IpAddress, because the IpAddress setter and the availability
            // check below both compare against CurrentIpAddress.
            this.CurrentIpAddress = _device.Address.NetIPAddress; // set this first
            if (!PcInterface.DhcpEnabled && !PcInterface.IsOnSameSubnet(CurrentIpAddress))
            {
                // we know that the last address that was ucmm was on a different subnet and since we are set to use
                // ip address not from dhcp we should not be using the ip address we found (e.g. we will be using the
                // ip address we found from a previous connection or it is currently in use by another device.
                // to try to determine this we will start with the suggested ip address if the current and pc are on the
                // same subnet otherwise use the lowest pc address and work our way up from there until we find an address
                // that is either on the pc subnet and not in use.

                CommsAddress start = (SuggestedAddress != null && PcInterface.IsOnSameSubnet(SuggestedAddress)) ? 
                    new CommsAddress(SuggestedAddress, -1) : new CommsAddress(PcInterface.LowestUsableNetworkAddress, -1);

                // we won't hang around for more then 5 seconds to try to determine an address that is not in use/is available
                // if we exhaust the address range then we will go with the current address (probably already set in the vm
                // unless something has gone really wrong).
                DateTime stopAt = DateTime.Now.AddSeconds(5);
                // Probes upward from the start address until one is valid for the PC subnet,
                // absent from the in-use list and silent to a quick ping. Each ping that answers
                // costs up to QuickPingTimeout, so the five second limit caps a crowded subnet at
                // roughly fifty probes of 100 ms.
                while (start != null && DateTime.Now < stopAt && (!PcInterface.IsValidForSubnet(start.NetIPAddress) || (_inUseAddresses != null && _inUseAddresses.Contains(start.NetIPAddress)) || _updater.Ping(start.NetIPAddress, QuickPingTimeout) == IPStatus.Success))
                {
                    // GetNext returns null once the range is exhausted, which ends the loop and
                    // falls back to the current address below.
                    start = start.GetNext();
                }

                // If the deadline passes while start is still non-null, the last address probed is
                // used even though it failed one of the checks.
                this.IpAddress = start != null ? start.NetIPAddress : CurrentIpAddress;
            }
            else
            {
                // if we are using dhcp or if the current address is on the same subnet use that one
                this.IpAddress = _device.Address.NetIPAddress;
            }

            // When the proposed address equals the one the drive already answers on, no ping is
            // needed; pinging it would report it as in use.
            if (object.Equals(CurrentIpAddress, IpAddress))
            {
                Availability = AvailabilityResult.IsCurrent; // we know this for sure as we got it passed
            }
            else
            {
                _deferredPing.Defer(TimeSpan.FromMilliseconds(DeferredPingTime));
            }

            // other fields
            var netmaskAddress = new CommsAddress(currentAddress.Netmask);
            // The proposed netmask is taken from the PC interface rather than the drive, so a
            // drive moved onto this subnet gets the PC's mask.
            this.Netmask = _device.PcNetworkInterface.Netmask;
            this.CurrentNetmask = netmaskAddress.NetIPAddress;

            var gatewayAddress = new CommsAddress(currentAddress.Gateway);
            this.CurrentGateway = gatewayAddress.NetIPAddress;
            if (_device.PcNetworkInterface.Gateway == null)
            {
                if (!PcInterface.IsValidForSubnet(gatewayAddress.NetIPAddress))
                {
                    this.Gateway = _device.PcNetworkInterface.HighestUsableNetworkAddress;
                }
                else
                {
                    this.Gateway = gatewayAddress.NetIPAddress;
                }
            }
            else
            {
                this.Gateway = _device.PcNetworkInterface.Gateway;
            }

            // use pc dhcp enabled, it's what we'll be setting the drive to as well
            this.DhcpEnabled = _device.PcNetworkInterface.DhcpEnabled;
            this.CurrentDhcpEnabled = currentAddress.DhcpEnabled;

            // Warnings are built once here, explicitly, because the property setters above skip
            // UpdateWarnings until _initialised is set.
            UpdateWarnings();
            // Setting this last stops the setters from pinging and recomputing warnings while
            // fields are still half populated.
            _initialised = true;
        }

        /// <summary>
        /// Not needed at the moment, but there for how this would be used - queries a device
        /// to find out whether it has the correct parameter groups to allow us to use the ip address
        /// editor.  Works better than throwing a bunch of exceptions.
        /// </summary>
        /// <param name="currentCommsAddress">Current ip address as a CommsAddress.</param>
        /// <param name="device">Device containing the Ip address in its parameter tree.</param>
        public EthAddressEditorViewModel(CommsAddress currentCommsAddress, IDevice device)
        {
            // set up things from the device!
            CurrentIpAddress = IpAddress = currentCommsAddress.NetIPAddress;

            // The result is only computed here and never stored; this constructor leaves _device,
            // _updater, Warnings and _deferredPing null, so most members would throw if used on an
            // instance built this way.
            bool hasIpAddressAttributes = device?.Slots.Where(
                s =>
                    {
                        var d = s.Device;
                        if (d?.Type == DeviceType.DefaultInverter)
                        {
                            var menu = d.Menu(EthernetConfigMenu);
                            return menu?.Parameter(IpAddressParameter) != null;
                        }

	                    return false;
                    })?.Any() == true;
        }

        /// <summary>
        /// Gets or sets the Ip address that we are addressing this node on.
        /// </summary>
        public IPAddress CurrentIpAddress { get; set; }

        /// <summary>
        /// Gets or sets the netmask that we are addressing this node on.
        /// </summary>
        public IPAddress CurrentNetmask { get; set; }

        /// <summary>
        /// Gets or sets the gateway that we are addressing this node on.
        /// </summary>
        public IPAddress CurrentGateway { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the node is using dhcp to acquire its address.
        /// </summary>
        public bool CurrentDhcpEnabled { get; set; }

        /// <summary>
        /// Whether the ViewModel is currently updating the node address or not.
        /// </summary>
        public bool Working
        {
            get
            {
                return _working;
            }

            set
            {
                _working = value;
                RaisePropertyChanged("Working");
            }
        }

        /// <summary>
        /// Gets the NetworkInterface that may communicate with the node discovered.
        /// </summary>
        public NetworkInterfaceData PcInterface
        {
            get
            {
                return _device.PcNetworkInterface;
            }
        }

        /// <summary>
        /// Gets or sets the list of warnings to be displayed by the screen.
        /// </summary>
        public ObservableCollection<string> Warnings { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether we should show the 'Apply and rescan'
        /// button or not.
        /// </summary>
        public bool ShowApplyAndRescanButton { get; set; }

        /// <summary>
        /// Gets or sets the suggested address property.  If this is not null then we will start looking for
        /// the first available ip address from this address rather than the lowest pc address.
        /// </summary>
        public IPAddress SuggestedAddress { get; set; }

        /// <summary>
        /// Gets or sets the MAC Address of the node being updated.
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the nv save option to the user or not.
        /// </summary>
        public bool ShowNVSaveOption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to record our update status in EEPROM as well as RAM.
        /// </summary>
        public bool DoNVSave { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the new IP address is available or not.
        /// </summary>
        public AvailabilityResult Availability
        {
            get
            {
                return _availability;
            }

            set
            {
                if (value == _availability)
                {
                    return;
                }

                _availability = value;
                RaisePropertyChanged("Availability");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the 'try again' button or not.
        /// </summary>
        public bool ShowTryAgainButton
        {
            get
            {
                return _showTryAgainButton;
            }

            set
            {
                if (value.Equals(_showTryAgainButton))
                {
                    return;
                }

                _showTryAgainButton = value;
                RaisePropertyChanged("ShowTryAgainButton");
            }
        }

        /// <summary>
        /// Gets the command that updates the ip address.
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                return _updateCommand ?? (_updateCommand = new DelegateCommand(DoUpdate));
            }
        }

        /// <summary>
        /// Gets the command to retry CT Comms.
        /// </summary>
        public ICommand RetryCommsCommand
        {
            get
            {
                return _retryCommsCommand ?? (_retryCommsCommand = new DelegateCommand(DoRetryComms));
            }
        }

        /// <summary>
        /// Gets or sets Status information about the current process.
        /// </summary>
        public string UpdateStatus
        {
            get
            {
                return _updateStatus;
            }

            set
            {
                if (value == _updateStatus)
                {
                    return;
                }

                _updateStatus = value;
                RaisePropertyChanged("UpdateStatus");
                // Any new status message hides the retry button, so callers that want it shown
                // must set ShowTryAgainButton after UpdateStatus.
                ShowTryAgainButton = false;
            }
        }

        /// <summary>
        /// Gets or sets the ip address for the node currently.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                return _ipAddress;
            }

            set
            {
                _ipAddress = value;
                // Editing the address clears any message left by a previous update attempt.
                UpdateStatus = string.Empty;

                // During construction this is skipped; the constructor sets Availability and
                // defers the ping itself.
                if (_initialised)
                {
                    UpdateWarnings();
                    if (object.Equals(IpAddress, CurrentIpAddress))
                    {
                        Availability = AvailabilityResult.IsCurrent;
                    }
                    else
                    {
                        // Availability is reset to Unknown straight away, so the view does not
                        // keep showing the result for the previous address while the deferred ping
                        // is pending.
                        Availability = AvailabilityResult.Unknown;
                        _deferredPing.Defer(TimeSpan.FromMilliseconds(DeferredPingTime));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the subnet mask for the node currently.
        /// </summary>
        public IPAddress Netmask
        {
            get
            {
                return _netmask;
            }

            set
            {
                _netmask = value;

                if (_initialised)
                {
                    UpdateWarnings();
                }
            }
        }

        /// <summary>
        /// Gets or sets the gateway address for the node currently.
        /// </summary>
        public IPAddress Gateway
        {
            get
            {
                return _gateway;
            }

            set
            {
                _gateway = value;

                if (_initialised)
                {
                    UpdateWarnings();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node currently has DhcpEnabled set to true.
        /// </summary>
        public bool DhcpEnabled
        {
            get
            {
                return _dhcpEnabled;
            }

            set
            {
                _dhcpEnabled = value;
                
                if (_initialised)
                {
                    UpdateWarnings();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the update was completed successfully.
        /// </summary>
        public bool CompletedSuccessfully { get; set; }

        /// <summary>
        /// Indicate whether this editor has finished its job and the window can be closed.
        /// </summary>
        public event EventHandler JobDone;

        /// <summary>
        /// Retry comms a second time.
        /// </summary>
        private void DoRetryComms()
        {
            UpdateStatus = Strings.AddressUpdater.Retrying;
            // CtCommsPing returns true when the drive answers.
            if (!_updater.CtCommsPing(IpAddress, RetryWaitTime))
            {
                UpdateStatus = Strings.AddressUpdater.RetryFailed;
                ShowTryAgainButton = true;
            }
            else
            {
                // The address is saved to non-volatile memory before the discovered node is
                // refreshed, mirroring the order in UpdaterOnCompleted.
                DoNVSaveAction();
                UpdateStatus = Strings.AddressUpdater.RetrySuccess;
                RefreshDiscoveredNodeAddress();
                CompletedSuccessfully = true;
            }
        }

        private void PingCheck()
        {
            // Addresses off the PC subnet are not pinged, since a missing reply would say nothing
            // about whether they are free.
            if (PcInterface.IsOnSameSubnet(IpAddress))
            {
                if (object.Equals(IpAddress, CurrentIpAddress))
                {
                    Availability = AvailabilityResult.IsCurrent;
                    return;
                }

                if (_updater.Ping(IpAddress, PingTimeout) == IPStatus.Success)
                {
                    Availability = AvailabilityResult.NotAvailable;
                    if (_inUseAddresses != null && !_inUseAddresses.Contains(IpAddress))
                    {
                        // An address that answered a ping is added to the shared in-use list, so
                        // later warnings and later editors built on the same list also see it as
                        // taken.
                        _inUseAddresses.Add(IpAddress); // a valid assumption for this operation
                    }

                    // Warnings are rebuilt because the in-use list may have just grown.
                    UpdateWarnings(); // ips may have changed
                }
                else
                {
                    Availability = AvailabilityResult.Available;
                }
            }
            else
            {
                Availability = AvailabilityResult.DifferentSubnet;
            }
        }

        /// <summary>
        /// Do the update here - this allows us to do a few address updates if we need to without
        /// recreating the whole window layout.
        /// </summary>
        private void DoUpdate()
        {
            // After a successful update the same command acts as a close button.
            if (CompletedSuccessfully)
            {
                JobDone?.Invoke(this, EventArgs.Empty);
                return;
            }

            if (Validate() == false)
            {
                return;
            }

            try
            {
                // PhysicalAddress.Parse expects dash separators, so colon-separated MAC strings
                // are converted first. A null MACAddress throws here and ends up as the generic
                // update exception message.
                var address = PhysicalAddress.Parse(MACAddress.Replace(':', '-'));
                // Handlers are attached for every attempt and removed in UpdaterOnCompleted, or
                // below if UpdateAddress throws, so a retry does not leave duplicate subscriptions.
                _updater.StatusChanged += this.UpdaterOnStatusChanged;
                _updater.Completed += this.UpdaterOnCompleted;
                Working = true;

                // note: we need Update And Check, not just update only here.
                // consider the ip address 10.0.0.1 and a pc with an ip address of 10.0.0.5 - it is considered
                // available because the pc cannot communicate with the node (or doesn't know about it, possibly
                // because the node has been connected to another pc.).  We are allowing the update of the
                // drive to this address even though there may be another drive with this address
                // since some customers consider the pc the master and the drive the slave, this is correct behaviour
                // and allows the update, however there will be a conflict on the circuit if the other drive is also on.
                // Latest code uses the InUseAddresses list to let the user know which ip addresses are in use across the pc subnet.
                _updater.UpdateAddress(AddressUpdateOptions.UpdateAndCheck, PcInterface.Interface, address, DhcpEnabled, IpAddress, Netmask, Gateway);
            }
            catch (Exception)
            {
                this._updater.StatusChanged -= this.UpdaterOnStatusChanged;
                this._updater.Completed -= this.UpdaterOnCompleted;
                Working = false;
                UpdateStatus = Strings.AddressUpdater.UpdateException;
            }
        }

        private void UpdaterOnStatusChanged(object sender, AddressUpdateStatusChangedEventArgs addressUpdateStatusChangedEventArgs)
        {
            switch (addressUpdateStatusChangedEventArgs.Status)
            {
                case AddressUpdateStatus.Updating:
                    UpdateStatus = Strings.AddressUpdater.Updating;
                    break;
                // Waiting and Checking are shown with the same text as Updating, so the user sees
                // one continuous step.
                case AddressUpdateStatus.Waiting:
                case AddressUpdateStatus.Checking:
                    UpdateStatus = Strings.AddressUpdater.Updating;
                    break;
                case AddressUpdateStatus.WaitingDhcpAcquire:
                    UpdateStatus = Strings.AddressUpdater.UpdateWaitingDhcpAcquire;
                    break;
                default:
                    UpdateStatus = string.Empty;
                    break;
            }
        }

        private void UpdaterOnCompleted(object sender, AddressUpdateCompletedEventArgs addressUpdateCompletedEventArgs)
        {
            Working = false;
            this._updater.StatusChanged -= this.UpdaterOnStatusChanged;
            this._updater.Completed -= this.UpdaterOnCompleted;

            if (addressUpdateCompletedEventArgs.Result == AddressUpdateResult.Ok)
            {
                DoNVSaveAction();
                UpdateStatus = Strings.AddressUpdater.UpdateComplete;
                RefreshDiscoveredNodeAddress();
                CompletedSuccessfully = true;
                JobDone?.
                    Invoke(this, EventArgs.Empty);
            }
            else
            {
                if (addressUpdateCompletedEventArgs.Result == AddressUpdateResult.TimedOut)
                {
                    UpdateStatus = Strings.AddressUpdater.UpdateNoResponse;
                    // Only a timeout offers the retry, because the drive may still come back on
                    // the new address later.
                    ShowTryAgainButton = true;
                }
                else if (addressUpdateCompletedEventArgs.Result == AddressUpdateResult.DhcpNotAcquired)
                {
                    UpdateStatus = Strings.AddressUpdater.DhcpAcquireTimeout;
                }
                else
                {
                    // Other failures are split by ping status, so an unreachable destination reads
                    // as no response rather than a generic failure.
                    if (addressUpdateCompletedEventArgs.PingStatus == IPStatus.DestinationUnreachable)
                    {
                        UpdateStatus = Strings.AddressUpdater.UpdateNoResponse;
                    }
                    else
                    {
                        UpdateStatus = Strings.AddressUpdater.UpdateFailed;
                    }
                }
            }
        }

        private void UpdateWarnings()
        {
            // The list is rebuilt from scratch each time, so the warnings always reflect only the
            // current field values.
            Warnings.Clear();

            // these will be overwritten with error messages when the operation is attempted and fails
            if (!this.DhcpEnabled)
            {
                // IsValidForSubnet also rejects the PC's own address, the broadcast address and
                // gateways; these branches tell the user which of them it is. The method returns
                // afterwards so the checks below see only usable addresses.
                if (!PcInterface.IsValidForSubnet(this.IpAddress))
                {
                    // With DHCP off, IpAddress is dereferenced below without a null check.
                    if (PcInterface.IpAddress.Equals(this.IpAddress))
                    {
                        Warnings.Add(Strings.AddressUpdater.WarnIPConflictWithPC);
                    }
                    else if (PcInterface.NetworkBroadcastAddress.Equals(this.IpAddress))
                    {
                        Warnings.Add(Strings.AddressUpdater.WarnIPIsBroadcast);
                    }
                    else if (this.IpAddress.Equals(this.PcInterface.Gateway) || this.IpAddress.Equals(this.Gateway))
                    {
                        Warnings.Add(Strings.AddressUpdater.WarnIPConflictWthGateway);
                    }
                    else
                    {
                        Warnings.Add(string.Format(Strings.AddressUpdater.WarnNotOnSameSubnet, PcInterface.LowestUsableNetworkAddress, PcInterface.HighestUsableNetworkAddress));
                    }

                    return;
                }
                else if (NetworkInterfaceData.IsLegalSubnetMask(this.Netmask) == false)
                {
                    Warnings.Add(Strings.AddressUpdater.WarnIllegalSubnetMask);
                    // Returns early because the remaining subnet and gateway checks depend on a
                    // legal mask.
                    return;
                }
                else if (this.PcInterface.Netmask.Equals(this.Netmask) == false)
                {
                    Warnings.Add(string.Format(Strings.AddressUpdater.WarnNotSameSubnetMask, PcInterface.Netmask));
                }

                // A static drive address on a PC that uses DHCP is flagged, since the PC's own
                // address can move.
                if (this.PcInterface.DhcpEnabled) // seems reasonable to suggest that the pc uses dhcp to aquire its address too
                {
                    Warnings.Add(Strings.AddressUpdater.WarnDhcpShouldBeEnabled);
                }

                if (_inUseAddresses != null)
                {
                    // The drive's current address is in the in-use list because of the drive
                    // itself, so it is not reported as a conflict.
                    if (_inUseAddresses.Contains(this.IpAddress) && !object.Equals(this.IpAddress, this.CurrentIpAddress))
                    {
                        Warnings.Add(Strings.AddressUpdater.WarnIpConflict);
                    }
                }

                if (this.IpAddress.Equals(this.Gateway))
                {
                    Warnings.Add(Strings.AddressUpdater.WarnGatewaySameAsIp);
                }

                if (NetworkInterfaceData.IsOnSameSubnet(this.IpAddress, this.Netmask, this.Gateway) == false)
                {
                    Warnings.Add(Strings.AddressUpdater.WarnGatewayNotSameSubnet);
                }
            }
            else
            {
                if (!this.PcInterface.DhcpEnabled)
                {
                    Warnings.Add(Strings.AddressUpdater.WarnDhcpShouldBeDisabled);
                }
            }

            // if the pc is set to dhcp but uses a link local address, it is safe to assume something has gone wrong in the dhcp handshake
            if (this.PcInterface.DhcpEnabled && this.PcInterface.UsingLinkLocalAddress)
            {
                Warnings.Add(Strings.AddressUpdater.WarnDhcpFailed);
            }
        }

        /// <summary>
        /// Reflects the change in the system by updating the discovered node so the icons update correctly.
        /// The expected discovered node address is set up manually for the drive; any other device is required
        /// to report its actual address after the drive refresh.
        /// </summary>
        private void RefreshDiscoveredNodeAddress()
        {
            // Only when the node has no MAC, or when the updater cannot refresh the node, is a
            // replacement address built locally from the values just sent.
            if (_device.CommsDiscoveredNode.Address.MACAddress == null || _updater.RefreshDiscoveredNodeAddress(_device) == false)
            {
                // create a new address using the our known address and the dhcp value we might have overwritten (don't need to RM an SM drive)
                var node = _device.CommsDiscoveredNode;
                // The second argument is 0 here, whereas the constructor builds addresses with -1.
                var address = CommsAddress.CreateIPAddressWithOption(this.IpAddress.ToString(), 0);

                address.DhcpEnabled = this.DhcpEnabled;
                // DhcpAcquired is assumed to equal DhcpEnabled because the drive was not asked
                // what it actually acquired.
                address.DhcpAcquired = this.DhcpEnabled;
                address.Netmask = this.Netmask.ToString();
                address.Gateway = this.Gateway.ToString();
                // The node's own MAC is kept if it has one; otherwise the MAC found at
                // construction, possibly from an option module, is used.
                address.MACAddress = _device.CommsDiscoveredNode.Address.MACAddress != null ? _device.CommsDiscoveredNode.Address.MACAddress : this.MACAddress;

                node.Address = address;
                _device.Refresh();
            }
        }

        private void DoNVSaveAction()
        {
            // The save happens only when the option was both shown and ticked, so the DoNVSave
            // default of true has no effect while the option is hidden.
            if (ShowNVSaveOption && DoNVSave)
            {
                _updater.DoNVSave(IpAddress);
            }
        }
        
        public bool Validate()
        {
            // An address off the PC subnet needs explicit confirmation, because afterwards the PC
            // may not be able to reach the drive. With DHCP on the address is not used, so no
            // question is asked.
            if (!DhcpEnabled && !PcInterface.IsOnSameSubnet(IpAddress))
            {
                var answer = MessageBox.Show(Strings.AddressUpdater.NotOnSameSubnetQuestion, Strings.AddressUpdater.WarningTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question);

                if (answer == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
