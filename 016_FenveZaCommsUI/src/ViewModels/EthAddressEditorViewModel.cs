/*
 * Lets the user pick new Ethernet settings for a discovered drive and send them to the device
 * through an IEthernetAddressUpdater that is imported by IoC. The constructor proposes an address
 * and fills the proposed settings mostly from the PC's interface, and the Current values from the
 * drive. It then sets _initialised, so later edits recompute Warnings and, for the IP, schedule a
 * delayed PingCheck. DoUpdate confirms with message boxes, subscribes to the updater's events and
 * starts the update. UpdaterOnCompleted unsubscribes, reports the outcome and, on success,
 * refreshes the drive's stored address and raises JobDone. DoRetryComms gives a second chance when
 * the device did not answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Net.NetworkInformation;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Comms.UI.Strings;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.CommsServer.Utils;
using FenveZa.Services.Discovery;
using FenveZa.Services.Discovery.UI;

namespace FenveZa.Comms.UI.ViewModels
{
    class EthAddressEditorViewModel : ViewModelBase 
    {
        /// <summary>
        /// Filled in by IoC.SatisfyImports at the top of the constructor. It must be set before the
        /// constructor's address search, which pings through it.
        /// </summary>
        [Import(typeof(IEthernetAddressUpdater))]
        private IEthernetAddressUpdater _updater;

        private readonly IDiscoveredAndMonitoredDrive _drive;
        private ICommand _updateCommand;
        private string _updateStatus;
        private IPAddress _ipAddress;
        private IPAddress _netmask;
        private IPAddress _gateway;
        private bool _dhcpEnabled;
        private ICommand _pingCommand;
        private ICommand _retryCommsCommand;
        /// <summary>
        /// This is the caller's list, kept by reference. PingCheck adds any other address found
        /// answering, and when the list is null all in-use checks are skipped.
        /// </summary>
        private List<IPAddress> _inUseAddresses;
        private bool _working;
        private AvailabilityResult _availability;
        private bool _showTryAgainButton;
        private DeferredAction _deferredPing;
        /// <summary>
        /// Stays false during construction, so setters called there neither recompute warnings nor
        /// schedule pings. The constructor then does each once itself.
        /// </summary>
        private bool _initialised;

        /// <summary>
        /// All four values are milliseconds. PingTimeout is for PingCheck, QuickPingTimeout for
        /// each probe in the constructor's address search, and DeferredPingTime is the delay passed
        /// to _deferredPing.Defer. RetryWaitTime is the wait given to CtCommsPing in DoRetryComms.
        /// </summary>
        private const int PingTimeout = 200;
        private const int QuickPingTimeout = 100;
        private const int DeferredPingTime = 100;
        private const int RetryWaitTime = 5000;

        public bool Working {
            get {
                return _working;
            }
            set {
                _working = value;
                RaisePropertyChanged("Working");
            }
        }

        public NetworkInterfaceData PcInterface { get { return _drive.PcNetworkInterface; } }

        public bool ShowApplyAndRescanButton { get; set; }

        public string MACAddress { get; set; }

        public bool ShowTryAgainButton {
            get { return _showTryAgainButton; }
            set {
                if (value.Equals(_showTryAgainButton)) {
                    return;
                }
                _showTryAgainButton = value;
                RaisePropertyChanged("ShowTryAgainButton");
            }
        }

        public string UpdateStatus {
            get {
                return _updateStatus;
            }
            set {
                if (value == _updateStatus) {
                    return;
                }
                _updateStatus = value;
                RaisePropertyChanged("UpdateStatus");
                // Any new status text hides the try-again button. Code that wants the button
                // visible must set ShowTryAgainButton after UpdateStatus, as DoRetryComms and
                // UpdaterOnCompleted do.
                ShowTryAgainButton = false;
            }
        }

        public IPAddress IpAddress {
            get {
                return _ipAddress;
            }
            set {
                _ipAddress = value;
                // Editing the address clears the previous update status. After construction it
                // also refreshes the warnings and schedules PingCheck again, DeferredPingTime
                // later.
                UpdateStatus = String.Empty;
                if (_initialised) {
                    UpdateWarnings();
                    _deferredPing.Defer(TimeSpan.FromMilliseconds(DeferredPingTime));
                }
            }
        }

        public IPAddress Netmask {
            get {
                return _netmask;
            }
            set {
                _netmask = value;
                if (_initialised) {
                    UpdateWarnings();
                }
            }
        }

        public IPAddress Gateway {
            get {
                return _gateway;
            }
            set {
                _gateway = value;
                if (_initialised) {
                    UpdateWarnings();
                }
            }
        }

        public bool DhcpEnabled {
            get {
                return _dhcpEnabled;
            }
            set {
                _dhcpEnabled = value;
                if (_initialised) {
                    UpdateWarnings();
                }
            }
        }

        public IPAddress CurrentIpAddress { get; set; }
        public IPAddress CurrentNetmask { get; set; }
        public IPAddress CurrentGateway { get; set; }
        public bool CurrentDhcpEnabled { get; set; }

        public ObservableCollection<string> Warnings { get; private set; }

        public IPAddress SuggestedAddress { get; set; }

        /// <summary>
        /// The JobDone event is used to manipulate the dialog box in the calling class to progress passed the update.
        /// The view needs to be closed.
        /// </summary>
        public event EventHandler JobDone;

        /// <summary>
        /// Initializes a new instance of the EthAddressEditorViewModel class.
        /// </summary>
        public EthAddressEditorViewModel(IDiscoveredAndMonitoredDrive drive, List<IPAddress> inUseAddresses) {            
            IoC.SatisfyImports(this);
            _drive = drive;
            _inUseAddresses = inUseAddresses;
            _deferredPing = DeferredAction.Create(PingCheck);
            Warnings = new ObservableCollection<string>();

            FenveZa.Connection.CommsAddress address = _drive.CommsDiscoveredDrive.Address;
            MACAddress = address.MACAddress;

            // IP Address
            CurrentIpAddress = _drive.Address.NetIPAddress;
            // A new address is searched for only when the PC uses a static address and the drive's
            // current IP is off the PC's subnet. Otherwise the drive's current address is proposed
            // unchanged.
            if (!PcInterface.DhcpEnabled && !PcInterface.IsOnSameSubnet(CurrentIpAddress)) {
                // Find a address that works
                CommsAddress usableAddress = SuggestedAddress != null && PcInterface.IsOnSameSubnet(SuggestedAddress) ? new CommsAddress(SuggestedAddress, 0) : new CommsAddress(PcInterface.LowestUsableNetworkAddress, 0); //default to lowest if nothing suggested
                // The search is limited to five seconds of wall-clock time.
                DateTime addressTimeout = DateTime.Now.AddSeconds(5);
		        // The loop moves to the next address while the candidate is invalid for the
		        // subnet, is in the in-use list, or answers a quick ping. For example, if .1
		        // answers and .2 does not, .2 is proposed. If the deadline passes first, the
		        // candidate held at that moment is kept even though it failed a check.
		        while (usableAddress != null && DateTime.Now < addressTimeout &&(!PcInterface.IsValidForSubnet(usableAddress.NetIPAddress) 
                    || (_inUseAddresses != null && _inUseAddresses.Contains(usableAddress.NetIPAddress))
                    || _updater.Ping(usableAddress.NetIPAddress, QuickPingTimeout) == IPStatus.Success)) {
                    usableAddress = usableAddress.GetNext();
                }
                // A null candidate means GetNext ran out of addresses, so the drive's current IP
                // is proposed instead.
                IpAddress = (usableAddress == null) ? CurrentIpAddress : usableAddress.NetIPAddress;
            }
            else
            {
                IpAddress = _drive.Address.NetIPAddress;
            }


            // Initial Ping Check can be really slow this then does it when the fields are filled
            _deferredPing.Defer(TimeSpan.FromMilliseconds(DeferredPingTime));

            // Netmask
            CommsAddress netmask = new CommsAddress(address.Netmask);
            // The proposed mask comes from the PC's interface, and the gateway does too, falling
            // back to the drive's gateway when the PC has none. The Current properties keep the
            // drive's own settings for comparison.
            Netmask = drive.PcNetworkInterface.Netmask;
            CurrentNetmask = netmask.NetIPAddress;

            // Gateway
            CommsAddress gateway = new CommsAddress(address.Gateway);
            if (drive.PcNetworkInterface.Gateway == null)
            {
                Gateway = gateway.NetIPAddress;
            }
            else
            {
                Gateway = drive.PcNetworkInterface.Gateway;
            }
            CurrentGateway = gateway.NetIPAddress;

            // DHCP
            DhcpEnabled = drive.PcNetworkInterface.DhcpEnabled;
            CurrentDhcpEnabled = address.DhcpEnabled;

            // Warnings are computed here once, because the setters above skipped them while
            // _initialised was false.
            UpdateWarnings();

            _initialised = true;
        }

        /// <summary> 
        /// Gets/sets the ping availablility.
        /// </summary> 
        public AvailabilityResult Availability {
            get {
                return _availability;
            }
            set {
                if(value == _availability) {
                    return;
                }
                _availability = value;
                RaisePropertyChanged("Availability");
            }
        }

        public bool CompletedSuccessfully { get; set; }

        public ICommand UpdateCommand {
            get { return _updateCommand ?? (_updateCommand = new DelegateCommand(DoUpdate)); }
        }

        public ICommand RetryCommsCommand {
            get { return _retryCommsCommand ?? (_retryCommsCommand = new DelegateCommand(DoRetryComms)); }
        }

        private void DoRetryComms() {
            UpdateStatus = AddressUpdater.Retrying;
            // CtCommsPing can block this call for up to RetryWaitTime. On failure the try-again
            // button is shown after the status, because setting the status hides it.
            if (!_updater.CtCommsPing(IpAddress, RetryWaitTime)) {
                UpdateStatus = AddressUpdater.RetryFailed;
                ShowTryAgainButton = true;
            }
            else
            {
                UpdateStatus = AddressUpdater.RetrySuccess;
                // On success the stored address is refreshed and CompletedSuccessfully is set, so
                // the next UpdateCommand only raises JobDone.
                RefreshDiscoveredNodeAddress();
                CompletedSuccessfully = true;
            }
        }

        private void PingCheck() {
            // Addresses off the PC subnet are reported as DifferentSubnet without a ping. On the
            // subnet, an answer from any address other than the drive's current one marks it
            // NotAvailable and records it as in use, so UpdateWarnings adds the conflict warning.
            // No answer, or an answer from the drive's own current IP, counts as Available.
            if (PcInterface.IsOnSameSubnet(IpAddress)) {
                if (_updater.Ping(IpAddress, PingTimeout) == IPStatus.Success && !IpAddress.Equals(CurrentIpAddress)) {
                    Availability = AvailabilityResult.NotAvailable;
                    if (_inUseAddresses != null) {
                        _inUseAddresses.Add(IpAddress);
                    }
                    UpdateWarnings();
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

        private void DoUpdate() {
            // Once an update has succeeded, the same command acts as a close action and raises
            // JobDone directly.
            if (CompletedSuccessfully) {
                JobDone(this, EventArgs.Empty);
                return;
            }
            if (Validate()) {
                try {
                    // The MAC is stored with colons, but Parse is given dashes:
                    // "00:11:22:33:44:55" becomes "00-11-22-33-44-55". A parse failure lands in
                    // the catch below.
                    PhysicalAddress macAddress = PhysicalAddress.Parse(MACAddress.Replace(':', '-'));
                    // The handlers are attached before UpdateAddress starts, so no status or
                    // completion event is missed. The catch below and UpdaterOnCompleted each
                    // detach them again.
                    _updater.StatusChanged += UpdaterOnStatusChanged;
                    _updater.Completed += UpdaterOnCompleted;
                    Working = true;
                    _updater.UpdateAddress(AddressUpdateOptions.UpdateAndCheck, _drive.PcNetworkInterface.Interface, macAddress, DhcpEnabled, IpAddress, Netmask, Gateway);
                }
                catch (Exception)
                {
                    // Any exception while starting undoes the subscriptions and the Working flag,
                    // then shows the generic exception status.
                    _updater.StatusChanged -= UpdaterOnStatusChanged;
                    _updater.Completed -= UpdaterOnCompleted;
                    Working = false;
                    UpdateStatus = AddressUpdater.UpdateException;
                }
            }
        }

        /// <summary>
        /// Returns false only when the user cancels a confirmation prompt. One prompt covers a
        /// static address off the PC subnet, the other DHCP chosen while the PC is static. Because
        /// the two conditions need opposite DhcpEnabled values, at most one prompt appears per
        /// call.
        /// </summary>
        public bool Validate() {
            if (!DhcpEnabled && !PcInterface.IsOnSameSubnet(IpAddress)) {
                if (MessageBox.Show(AddressUpdater.NotOnSameSubnetQuestion, AddressUpdater.WarningTitle, MessageBoxButton.OKCancel,
                        MessageBoxImage.Question) == MessageBoxResult.Cancel) {
                    return false; // abort apply
                }
            }
            if (DhcpEnabled && !PcInterface.DhcpEnabled) {
                if (MessageBox.Show(AddressUpdater.DhcpNotRightQuestion, AddressUpdater.WarningTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question) ==
                    MessageBoxResult.Cancel) {
                    return false; // abort apply
                }
            }
            return true; // allow apply
        }

        private void UpdaterOnStatusChanged(object sender, AddressUpdateStatusChangedEventArgs addressUpdateStatusChangedEventArgs) {
            // Starting and both reinit waits show the same Updating text. Any other status clears
            // the text, which also hides the try-again button.
            switch (addressUpdateStatusChangedEventArgs.Status) {
                case AddressUpdateStatus.Starting: {
                    UpdateStatus = AddressUpdater.Updating;
                    break;
                }
                case AddressUpdateStatus.WaitingForReinit: 
                case AddressUpdateStatus.WaitingForReinitAndResponse: 
                {
                    UpdateStatus = AddressUpdater.Updating;
                    break;
                }
                default: {
                    UpdateStatus = String.Empty;
                    break;
                }
            }
        }

        private void UpdaterOnCompleted(object sender, AddressUpdateCompletedEventArgs addressUpdateCompletedEventArgs) {
            Working = false;
            _updater.StatusChanged -= UpdaterOnStatusChanged;
            _updater.Completed -= UpdaterOnCompleted;
            // On success the status shows completion and the drive's address is refreshed only if
            // the follow-up ping succeeded, then JobDone is raised. A timeout offers the try-again
            // button. An unreachable ping shows no-response without that button. Every other
            // outcome shows the generic failure.
            if (addressUpdateCompletedEventArgs.Result == AddressUpdateResult.Success) {
                UpdateStatus = AddressUpdater.UpdateComplete;
                if (addressUpdateCompletedEventArgs.PingStatus == IPStatus.Success) {
                    // update the drive's address rather than re-scanning
                    RefreshDiscoveredNodeAddress();
                }
                CompletedSuccessfully = true;
                if (JobDone != null) {
                    JobDone(this, EventArgs.Empty);
                }

            } else if (addressUpdateCompletedEventArgs.Result == AddressUpdateResult.FailedTimeout)
            {
                UpdateStatus = AddressUpdater.UpdateNoResponse;
                ShowTryAgainButton = true;
            } else if (addressUpdateCompletedEventArgs.PingStatus == IPStatus.DestinationUnreachable)
            {
                UpdateStatus = AddressUpdater.UpdateNoResponse;
            }
            else
            {
                UpdateStatus = AddressUpdater.UpdateFailed;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch. A static address that is invalid for the PC subnet
        /// yields exactly one warning, checked in order: same as the PC, the broadcast address, a
        /// gateway, or outside the usable range. Nothing further is checked after it. An illegal
        /// mask also stops further checks. Otherwise the remaining checks are independent, so
        /// several warnings can appear together.
        /// </summary>
        private void UpdateWarnings() {
            Warnings.Clear();
            if(!PcInterface.IsValidForSubnet(IpAddress) && !DhcpEnabled) {
                if(PcInterface.IpAddress.Equals(IpAddress)) {
                    Warnings.Add(AddressUpdater.WarnIPConflictWithPC);
                    return;
                }
                if(PcInterface.NetworkBroadcastAddress.Equals(IpAddress)) {
                    Warnings.Add(AddressUpdater.WarnIPIsBroadcast);
                    return;
                }
                if(IpAddress.Equals(PcInterface.Gateway) || IpAddress.Equals(Gateway)) {
                    Warnings.Add(AddressUpdater.WarnIPConflictWthGateway);
                    return;
                }
                // The message is filled with the lowest and highest usable addresses of the PC's
                // subnet.
                Warnings.Add(String.Format(AddressUpdater.WarnNotOnSameSubnet, PcInterface.LowestUsableNetworkAddress, PcInterface.HighestUsableNetworkAddress));
                return;
            }
            if(!NetworkInterfaceData.IsLegalSubnetMask(Netmask)) {
                Warnings.Add(AddressUpdater.WarnIllegalSubnetMask);
                return;
            }
            if(!PcInterface.Netmask.Equals(Netmask) && !DhcpEnabled) {
                Warnings.Add(String.Format(AddressUpdater.WarnNotSameSubnetMask, PcInterface.Netmask));
            }
            if(PcInterface.DhcpEnabled && !DhcpEnabled) {
                Warnings.Add(AddressUpdater.WarnDhcpShouldBeEnabled);
            }
            if(!PcInterface.DhcpEnabled && DhcpEnabled) {
                Warnings.Add(AddressUpdater.WarnDhcpShouldBeDisabled);
            }
            if(PcInterface.DhcpEnabled && PcInterface.UsingLinkLocalAddress) {
                Warnings.Add(AddressUpdater.WarnDhcpFailed);
            }
            if(_inUseAddresses != null && _inUseAddresses.Contains(IpAddress)) {
                Warnings.Add(AddressUpdater.WarnIpConflict);
            }
            if(IpAddress.Equals(Gateway)) {
                Warnings.Add(AddressUpdater.WarnGatewaySameAsIp);
            }
            // The gateway must fall in the same subnet as IpAddress under the entered Netmask, and
            // this check runs even when DHCP is chosen.
            if(!NetworkInterfaceData.IsOnSameSubnet(IpAddress, Netmask, Gateway)) {
                Warnings.Add(AddressUpdater.WarnGatewayNotSameSubnet);
            }
        }

        private void RefreshDiscoveredNodeAddress()
        {
            // First asks the updater to reread the device's settings. Only if that fails is the
            // address built locally from the entered values: the drive's MAC is kept, DHCP is
            // marked acquired exactly when it was chosen, and the monitored drive is refreshed.
            if (!_updater.RefreshDiscoveredNodeAddress(_drive))
            {
                NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();
                _log.Warn("Failed to get node config from device, falling back to assumed settings.");

                FenveZa.CommsServer.DiscoveredDrive driveToUpdate = _drive.CommsDiscoveredDrive;
                var newAddress = FenveZa.Connection.CommsAddress.CreateIPAddressWithOption(IpAddress.ToString(), 0);
                newAddress.DhcpEnabled = DhcpEnabled;
                newAddress.DhcpAcquired = DhcpEnabled;
                newAddress.Netmask = Netmask.ToString();
                newAddress.Gateway = Gateway.ToString();
                newAddress.MACAddress = driveToUpdate.Address.MACAddress;

                driveToUpdate.Address = newAddress;
                _drive.Refresh();
            }
        }
    }
}
