/*
 * Drives the discovery command panel. The constructor fills `_deviceDiscovery` through
 * `IoC.SatisfyImports` and subscribes to its start, complete and progress events. Progress events
 * rewrite `DiscoverySearchText`. Start and complete events raise change notifications for the
 * running and stopping flags, then ask WPF to re-query command availability. Both flags are read
 * live from the service on every get, not cached, and they decide which of the lazily created
 * commands can execute.
 */
using System;
using System.ComponentModel.Composition;
using System.Net.NetworkInformation;
using System.Windows.Input;
using FenveZa.Comms.UI.Views;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.CommsServer;
using FenveZa.Core;
using FenveZa.Services.Discovery;
using SR = FenveZa.Comms.UI.Strings.SR;
using CommsAddress = FenveZa.Connection.CommsAddress;

namespace FenveZa.Comms.UI.ViewModels
{
    public class DeviceDiscoveryCommandPanelViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Backing fields for the commands; each getter creates its command on first read and
        /// returns the same instance afterwards.
        /// </summary>
        private ICommand _refreshDiscoveryCommand;
        private ICommand _showDiscoverySettingsCommand;
        private ICommand _addDeviceCommand;
        private ICommand _cancelDiscoveryCommand;

        /// <summary>
        /// Filled by `SatisfyImports` at the start of the constructor, which must run before any
        /// event subscription or property read that touches it.
        /// </summary>
        [Import]
        private IDeviceDiscovery _deviceDiscovery;

        private string _discoverySearchText;
        public string DiscoverySearchText
        {
            get { return _discoverySearchText; }
            set
            {
                _discoverySearchText = value;
                RaisePropertyChanged(() => DiscoverySearchText);
            }
        }

        /// <summary>
        /// A discovery that is still stopping also counts as running, so refresh and settings stay
        /// disabled until the service reports neither state.
        /// </summary>
        public bool IsDiscoveryRunning
        {
            get
            {
                return _deviceDiscovery.IsDiscoveryRunning || _deviceDiscovery.IsDiscoveryStopping;
            }
        }

        /// <summary>
        /// True only in the window where the service is no longer running but still stopping;
        /// running=true and stopping=true gives false here.
        /// </summary>
        public bool IsDiscoveryStopping
        {
            get
            {
                return !_deviceDiscovery.IsDiscoveryRunning && _deviceDiscovery.IsDiscoveryStopping;
            }
        }

        /// <summary>
        /// Plain auto-property with no `PropertyChanged`, so the view only sees whatever value is
        /// present when it reads it.
        /// </summary>
        public bool ShowAddDriveButton { get; set; }

        #endregion // Members

        #region Constructor

        public DeviceDiscoveryCommandPanelViewModel()
        {
            Core.IoC.SatisfyImports(this);
            // Each `-=` before `+=` keeps at most one subscription of this instance's handler on
            // each event.
            _deviceDiscovery.DiscoveryCompleted -= OnDiscoveryStartedOrCompleted;
            _deviceDiscovery.DiscoveryCompleted += OnDiscoveryStartedOrCompleted;
            _deviceDiscovery.DiscoveryStarted -= OnDiscoveryStartedOrCompleted;
            _deviceDiscovery.DiscoveryStarted += OnDiscoveryStartedOrCompleted;
            _deviceDiscovery.LookingForNode -= OnLookingForNode;
            _deviceDiscovery.LookingForNode += OnLookingForNode;
            _deviceDiscovery.LookingOnNetwork -= OnLookingOnNetwork;
            _deviceDiscovery.LookingOnNetwork += OnLookingOnNetwork;
        }

        #endregion // Constructor

        #region Methods

        private void OnLookingOnNetwork(NetworkInterface networkInterface)
        {
            DiscoverySearchText = string.Format(SR.Discovery_lookingOnNetwork, networkInterface.Name);
        }

        private void OnLookingForNode(CommsAddress nodeAddress, Protocol protocol)
        {
            string description;
            // An RTU protocol is described by its COM port and baud rate; every other protocol
            // value is shown with the Ethernet string.
            if (protocol.Value == Protocol.T_PROTOCOL.RTU)
            {
                description = string.Format(SR.Discovery_scanProtocol, protocol.ComPort, protocol.BaudRate);
            }
            else
            {
                description = SR.EthernetString;
            }
            DiscoverySearchText = string.Format(SR.Discovery_lookingForNode, nodeAddress.PrimaryAddressAsString, description);
        }

        #endregion // Methods

        #region Commands

        public ICommand RefreshDiscoveryCommand
        {
            get
            {
                return _refreshDiscoveryCommand ?? (_refreshDiscoveryCommand = new DelegateCommand(RunDiscovery, DiscoveryNotInProgress));
            }
        }

        public ICommand AddDeviceCommand
        {
            get
            {
                return _addDeviceCommand ?? (_addDeviceCommand = new DelegateCommand(AddDeviceExecute));
            }
        }

        public ICommand ShowDiscoverySettingsCommand
        {
            get
            {
                return _showDiscoverySettingsCommand ?? (_showDiscoverySettingsCommand = new DelegateCommand(ShowDiscoverySettingsExecute, DiscoveryNotInProgress));
            }
        }

        public ICommand CancelDiscoveryCommand
        {
            get
            {
                // Cancel is allowed only while running and not yet stopping, so it disables once a
                // cancellation is under way.
                return _cancelDiscoveryCommand ?? (_cancelDiscoveryCommand = new DelegateCommand(CancelDiscoveryExecute, CanDiscoveryBeCancelled));
            }
        }

        #region Commands Helper Methods

        private bool DiscoveryNotInProgress()
        {
            return !IsDiscoveryRunning;
        }

        private bool CanDiscoveryBeCancelled()
        {
            // Trace: service running=true, stopping=false gives IsDiscoveryRunning true and
            // IsDiscoveryStopping false, so the result is true. With running=false and
            // stopping=true, IsDiscoveryStopping is true, so the result is false.
            return IsDiscoveryRunning && !IsDiscoveryStopping;
        }

        public void AddDeviceExecute()
        {
            var dialog = new DrivePropertiesDialog(null);
            dialog.ShowDialog();
        }

        public void ShowDiscoverySettingsExecute()
        {
            var dialog = new DiscoverySettingsDialog {ShowScanOnStartCheckbox = true, ShowApplyAndScanForDrivesButton = true};
            dialog.ShowDialog();
            // A null `DialogResult` is treated like a cancelled dialog, and nothing happens.
            if (dialog.DialogResult ?? false)
            {
                if (dialog.ScanForDrives)
                {
                    RunDiscovery();
                }
                // Raised after any accepted dialog, even when no scan was requested.
                RaisePropertyChanged(()=>IsDiscoveryRunning);
            }
        }

        public void CancelDiscoveryExecute()
        {
            _deviceDiscovery.CancelDiscovery();
        }

        private void RunDiscovery()
        {
            // Placeholder text that the `LookingForNode` and `LookingOnNetwork` handlers overwrite
            // as the scan proceeds.
            DiscoverySearchText = "Running...";
            _deviceDiscovery.StartDiscovery(null, DiscoveryOptions.UseLastResults, DeviceMonitoringOptions.MonitorDeviceStatus | DeviceMonitoringOptions.MonitorDevicePresence);
        }

        #endregion // Commands Helper Methods

        #endregion // Commands

        #region Events

        /// <summary>
        /// Shared by `DiscoveryStarted` and `DiscoveryCompleted`; both flags are re-read from the
        /// service, so the view shows its current state whichever event fired.
        /// </summary>
        private void OnDiscoveryStartedOrCompleted(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsDiscoveryRunning);
            RaisePropertyChanged(() => IsDiscoveryStopping);

            if (IsDiscoveryStopping)
            {
                DiscoverySearchText = "Discovery Stopping....";
            }

            // The discovery events can arrive without any user input, so WPF is told to
            // re-evaluate `CanExecute` for the commands at once instead of waiting for the next UI
            // interaction.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion // Events
    }
}
