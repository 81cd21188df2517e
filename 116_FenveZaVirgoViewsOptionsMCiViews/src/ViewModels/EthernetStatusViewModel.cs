using System.Linq.Expressions;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.MCiViews.Strings;

namespace FenveZa.Virgo.Views.Options.MCiViews.ViewModels
{
    /// <summary>
    /// This view model is specifically designed for use with the MCi200. It has the monitored
    /// parameters that are required for a status view model displaying the Ethernet properties
    /// </summary>
    public class EthernetStatusViewModel : ViewModelBase
    {
        private PValue _macAddr;
        private bool _isGrandMaster;
        private bool _isMonitoring;
        private bool _isOnline;
        private MonitoredParameter _activeIpAddressParameter;
        private MonitoredParameter _ipAddressParameter;
        private MonitoredParameter _vlanEnabledParameter;
        private MonitoredParameter _vlanIdParameter;
        private MonitoredParameter GrandMasterMACAddressParameter;

        /// <summary>
        /// The device this view model is attached to, null when detached
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Used to store the MAC Address for this device IT IS READONLY and updated on the MACAdress
        /// property getter so deliberately does not notify a change
        /// </summary>
        public PValue MACAddress
        {
            // Re-reads the MAC address from the device while the cached value is not OK, so the
            // first good read also refreshes the grand master state.
            get { if (!_macAddr.StatusOk) GetMACAddress(); return _macAddr; }
        }

        /// <summary>
        /// Returns the active IP address if connected or the non active IP address when not,
        /// This allows us to display the intended address post parameter save pre drive reset
        /// </summary>
        public MonitoredParameter IPAddressParameter
        {
            // Online shows the address in use; offline shows the configured one, which may differ
            // until the drive resets.
            get { return IsOnline ? _activeIpAddressParameter : _ipAddressParameter; }
        }

        public MonitoredParameter DHCPEnabledParameter { get; private set; }

        public MonitoredParameter NetStatusParameter { get; private set; }

        public MonitoredParameter NetMessagesPerSecParameter { get; private set; }

        public MonitoredParameter GatewayModeParameter { get; private set; }

        /// <summary>
        /// Stores a text string indicating the VLAN status EG ENABLED/DISABLED
        /// </summary>
        public string VLANStatus { get; private set; }

        /// <summary>
        /// The parameter representing the synchronisation jitter
        /// </summary>
        public MonitoredParameter SyncJitterParameter { get; set; }

        /// <summary>
        /// The parameter represengint if the drive is in sync with the grandmaster
        /// </summary>
        public MonitoredParameter IsInSyncParameter { get; private set; }

        /// <summary>
        /// This indicates whether we have both a device and that the devie is online
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            private set
            {
                if (value == _isOnline)
                    return;

                _isOnline = value;
                RaisePropertyChanged("IsOnline");
            }
        }

        /// <summary>
        /// Sets and gets a boolean value indicating whether this instance IS the grand master
        /// </summary>
        public bool IsGrandMaster { get { return _isGrandMaster; } set { _isGrandMaster = value; RaisePropertyChanged("IsGrandMaster"); } }

        /* Option Module Status Parameters */
        public MonitoredParameter ProgramStatusParameter { get; private set; }
        public MonitoredParameter AvailableCPUResources { get; private set; }
        public MonitoredParameter ModuleStatusParameter { get; private set; }
        public MonitoredParameter SoftwareVersionParameter { get; private set; }

        /// <summary>
        /// Constructs an EthernetStatusViewModel from a device
        /// </summary>
        /// <param name="device">The device, the view model does nothing for offline (though it accepts that)</param>
        public EthernetStatusViewModel(IDevice device)
        {
            SetDevice(device);
        }

        /// <summary>
        /// Sets the device source of the view model and reconfigures the view model for it
        /// </summary>
        /// <param name="device">The device to set, use null to completely detach</param>
        internal void SetDevice(IDevice device)
        {
            // Disconnect from previous device
            if (Device != null)
            {
                Device.OnlineStateChanged -= OnOnlineStateChanged;
            }

            // Kill old monitors
            if (_isMonitoring)
            {
                StopMonitors();
            }

            Device = device;

            // If this is being sued to detach then just exit here but leave Device null
            if (device == null) return;

            // Default state is unknown
            _macAddr = PValue.CreateUnknownPValue();

            // Requires the device to be an IOption; any other IDevice throws an
            // InvalidCastException here.
            IDrive source = ((IOption)Device).ParentDrive;
            // We need to iterate through the drive's menus to find those related to this device
            IMenu statusMenu = null;
            foreach (var menu in source.Menus)
            {
                // The status menu is matched by type and slot, so only the menu for this option's
                // slot is used.
                if (menu.Type == MenuSubType.Status && menu.SlotNumber == Device.SlotNumber)
                {
                    statusMenu = menu;
                    break;
                }
            }

            // If we don't have the menu then we are not initialised, the onlinestatuschanged event will fire when we are, so we will be configured, we don't need to read the menus here
            if (statusMenu != null)
            {
                // These stay null when no status menu is found yet; SetMonitors skips null
                // parameters.
                _activeIpAddressParameter = new MonitoredParameter(statusMenu.Number, 10, statusMenu.ParentDevice);
                ModuleStatusParameter = new MonitoredParameter(statusMenu.Number, 6, statusMenu.ParentDevice);
                SoftwareVersionParameter = new MonitoredParameter(statusMenu.Number, 2, statusMenu.ParentDevice);
            }

            // Now let's configure the drive parameters these are always available and don't depend upon devices being discovered
            IMenu parentMenu = Device.Menu(1);

            #region Option inspection row
            if (parentMenu != null)
            {
                
                ProgramStatusParameter = new MonitoredParameter(1, 3, Device);
                AvailableCPUResources = new MonitoredParameter(1, 4, Device);
            }
            #endregion

            // Pick up the read-only fields on the device
            parentMenu = Device.Menu("ETHERNET_CFG");
            if (parentMenu != null)
            {
                // Menu 2 is read from the device once an ETHERNET_CFG menu exists; both names
                // refer to the same device here.
                _ipAddressParameter = new MonitoredParameter(2, 6, device);
                DHCPEnabledParameter = new MonitoredParameter(2, 5, Device);
                GatewayModeParameter = new MonitoredParameter(2, 25, Device);
                NetStatusParameter = new MonitoredParameter(2, 3, Device);
                NetMessagesPerSecParameter = new MonitoredParameter(2, 4, Device);

                // Old handlers are removed before replacement so a repeated SetDevice does not
                // leave stale subscriptions firing RefreshVlan.
                if (_vlanEnabledParameter != null) _vlanEnabledParameter.PropertyChanged -= OnVlanSettingsChanged;
                if (_vlanIdParameter != null) _vlanIdParameter.PropertyChanged -= OnVlanSettingsChanged;

                _vlanEnabledParameter = new MonitoredParameter(2, 30, Device);
                if (_vlanEnabledParameter != null) _vlanEnabledParameter.PropertyChanged += OnVlanSettingsChanged;
                _vlanIdParameter = new MonitoredParameter(2, 31, Device);
                if (_vlanIdParameter != null) _vlanIdParameter.PropertyChanged += OnVlanSettingsChanged;

                RefreshVlan();
            }

            // Uses the parameter device, which equals Device here; the inner block has no effect
            // on scope.
            parentMenu = device.Menu(11);
            {
                if (parentMenu != null)
                {
                    // Unhooked before replacement so an old grand master parameter cannot keep
                    // updating IsGrandMaster.
                    if (GrandMasterMACAddressParameter != null) GrandMasterMACAddressParameter.PropertyChanged -= OnMACAddressParameterPropertyChanged;
                    GrandMasterMACAddressParameter = new MonitoredParameter(parentMenu.Number, 5, Device);
                    if (GrandMasterMACAddressParameter != null) GrandMasterMACAddressParameter.PropertyChanged += OnMACAddressParameterPropertyChanged;
                    SyncJitterParameter = new MonitoredParameter(parentMenu.Number, 6, Device);
                    IsInSyncParameter = new MonitoredParameter(parentMenu.Number, 8, Device);
                }
            }

            // Now we configure the working parameters
            IsOnline = device.OnlineState == OnlineState.Online;
            // Monitors start only while online; otherwise OnOnlineStateChanged starts them later.
            if (IsOnline)
            {
                StartMonitors();
            }

            // Attach to Online change events
            Device.OnlineStateChanged += OnOnlineStateChanged;

            // Fields were replaced without notification, so every binding is refreshed at once.
            RaiseAllPropertiesChanged();
        }

        internal void StartMonitors()
        {
            SetMonitors(true);
        }

        internal void StopMonitors()
        {
            SetMonitors(false);
        }

        /// <summary>
        /// Disconnected is ignored, so IsOnline and the monitors keep their state until the
        /// following state arrives.
        /// </summary>
        internal void OnOnlineStateChanged(object sender, OnlineState newstate)
        {
            // We will recieve 2 events for each state change, the first is a disconnect so we ignore it, the second is a connect
            if (newstate == OnlineState.Disconnected)
                return;
            IsOnline = newstate == OnlineState.Online;
            if (IsOnline)
                StartMonitors();
            else
            {
                StopMonitors();
            }
        }

        internal void RefreshIpAddress()
        {
            // Skips the read if the selected IP parameter is null, e.g. offline before ETHERNET_CFG
            // exists or online without a status menu.
            IPAddressParameter?.GetValue();
            RaisePropertyChanged(() => IPAddressParameter);
            RaisePropertyChanged(() => DHCPEnabledParameter);
        }

        /// <summary>
        /// Sets all the monitors to match the requested monitoring mode.
        /// </summary>
        /// <param name="monitor">Whether parameters should be monitoring (true) or not (false)</param>
        /// <remarks><see cref="_isMonitoring"/> is the cached value of our overall monitoring
        /// mode and is checked before new monitors are applied</remarks>
        private void SetMonitors(bool monitor)
        {
            // _isMonitoring makes repeated start or stop calls no-ops, so SetMonitoring is never
            // applied twice in the same direction.
            if (Device == null || _isMonitoring == monitor) //nothing to do
                return;
            _isMonitoring = monitor;

            // IsOnline is refreshed first because RefreshIpAddress and RefreshGrandMaster below
            // depend on it.
            IsOnline = Device.OnlineState == OnlineState.Online;

            // Option state monitors

            if (SoftwareVersionParameter != null) SoftwareVersionParameter.SetMonitoring(this, monitor);
            if (ModuleStatusParameter != null) ModuleStatusParameter.SetMonitoring(this, monitor);
            if (AvailableCPUResources != null) AvailableCPUResources.SetMonitoring(this, monitor);
            if (ProgramStatusParameter != null) ProgramStatusParameter.SetMonitoring(this, monitor);
           
            if (GatewayModeParameter != null) GatewayModeParameter.SetMonitoring(this, monitor);
            if (NetStatusParameter != null) NetStatusParameter.SetMonitoring(this, monitor);
            if (NetMessagesPerSecParameter != null) NetMessagesPerSecParameter.SetMonitoring(this, monitor);
            if (_vlanEnabledParameter != null) _vlanEnabledParameter.SetMonitoring(this, monitor);
            if (_vlanIdParameter != null) _vlanIdParameter.SetMonitoring(this, monitor);

            if (GrandMasterMACAddressParameter != null) GrandMasterMACAddressParameter.SetMonitoring(this, monitor);
            if (SyncJitterParameter != null) SyncJitterParameter.SetMonitoring(this, monitor);
            if (IsInSyncParameter != null) IsInSyncParameter.SetMonitoring(this, monitor);
            if (_activeIpAddressParameter != null) _activeIpAddressParameter.SetMonitoring(this, monitor);
            // Refresh the MAC Address
            GetMACAddress();
            // Refresh the ip address
            RefreshIpAddress();
            // Refresh the VLAN settings
            RefreshVlan();

            // Grab the GrandMaster Id
            if (monitor)
            {
                // Only on start; stopping leaves IsGrandMaster as last computed.
                RefreshGrandMaster();
                RaiseAllPropertiesChanged();
            }
        }

        // Obtains the MacAddress from the device parameter
        private void GetMACAddress()
        {
            // Now grab the mac address (if not found use the unknown default)
            IParameter macparam = Device?.Parameter("MacAddress");
            if (macparam != null)
            {
                _macAddr = macparam.GetValue();
                // A good MAC read triggers the grand master check, which reads MACAddress again;
                // that getter returns the cache since it is now OK.
                if (_macAddr.StatusOk)
                    RefreshGrandMaster();
            }
            else
            {
                // Without a MacAddress parameter the value returns to unknown, so MACAddress
                // retries on each get.
                _macAddr = PValue.CreateUnknownPValue();
            }
        }

        /// <summary>
        /// Only Value changes matter; other property notifications are ignored.
        /// </summary>
        private void OnMACAddressParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
                RefreshGrandMaster();
        }

        /// <summary>
        /// Determines whether this drive is the grand master
        /// </summary>
        private void RefreshGrandMaster()
        {
            // This drive is grand master when online and the grand master MAC in menu 11 parameter
            // 5 equals its own MAC.
            if (GrandMasterMACAddressParameter != null)
                IsGrandMaster = IsOnline && (GrandMasterMACAddressParameter.Value == (PValue)MACAddress.Value);
        }

        private void OnVlanSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
                RefreshVlan();
        }

        /// <summary>
        /// Refreshes the VLAN status
        /// </summary>
        private void RefreshVlan()
        {
            if (_vlanEnabledParameter != null)
            {
                // Only a value of exactly 1 counts as enabled; any other value, including unknown,
                // shows disabled.
                VLANStatus = (_vlanEnabledParameter.Value == (PValue)1M) ? SR.VLANEnabled : SR.VLANDisabled;
                RaisePropertyChanged("VLANStatus");
            }
        }
    }
}
