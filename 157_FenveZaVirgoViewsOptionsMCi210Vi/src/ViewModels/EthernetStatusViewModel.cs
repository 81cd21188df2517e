/*
 * Presents one device's Ethernet, VLAN and grandmaster status for data binding. SetDevice detaches
 * from the previous device, builds MonitoredParameter objects from the menus the new device has,
 * starts monitoring if the device is online, and subscribes to its online-state changes. Each
 * online-state change starts or stops monitoring through SetMonitors, which also refreshes the MAC
 * address, the IP address, the VLAN text and the grandmaster flag. Value changes on the VLAN and
 * grandmaster MAC parameters trigger RefreshVlan and RefreshGrandMaster.
 */
using System.Linq.Expressions;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.MCi210Views.Strings;

namespace FenveZa.Virgo.Views.Options.MCi210Views.ViewModels
{
    /// <summary>
    /// This is special case, we need our menu parameters in UI string format, which of course hte ParameterView model will not do
    /// but I dont want to go through the trouble of making a new or special parameter type for this thing. It is hacky anyway.
    /// </summary>
    public class MonitoredParameter : ParameterViewModelBase
    {
        /// <summary>
        /// SetDevice uses this overload for the SETUP menu and passes that menu's ParentDevice as
        /// the source.
        /// </summary>
        public MonitoredParameter(int menu, int parameter, IParameters source)
            : base(menu, parameter, source)
        { }

        public MonitoredParameter(IParameter parameter, IDevice device)
            : base(parameter, device)
        { }

        /// <summary>
        /// Returns Valid for any input, so this check never flags a value.
        /// </summary>
        public override UiValidStatus CheckParameterState(object checkObject)
        {
            return UiValidStatus.Valid;
        }

        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public override string LogicErrorText { get; protected set; }
    }

    public class EthernetStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// Cached device MAC value. SetDevice resets it to unknown, and GetMACAddress replaces it.
        /// </summary>
        private PValue _macAddr;
        private bool _isGrandMaster;
        /// <summary>
        /// Records whether SetMonitors last turned monitoring on, so a repeated start or stop does
        /// nothing.
        /// </summary>
        private bool _isMonitoring;
        private bool _isOnline;
        private MonitoredParameter _activeIpAddressParameter;
        private MonitoredParameter _ipAddressParameter;
        private MonitoredParameter _vlanEnabledParameter;
        private MonitoredParameter _vlanIdParameter;
        /// <summary>
        /// This is compared against the device's own MAC to derive IsGrandMaster.
        /// </summary>
        private MonitoredParameter GrandMasterMACAddressParameter;

        public EthernetStatusViewModel(IDevice device)
        { SetDevice(device); }

        public IDevice Device { get; private set; }

        public PValue MACAddress
        {
            get
            {
                // While the cached value's status is not OK, every read retries the device
                // parameter. That retry may also recompute IsGrandMaster.
                if (!_macAddr.StatusOk)
                {
                    GetMACAddress();
                }
                return _macAddr;
            }
        }

        /// <summary>
        /// Active IP address if online, Parameter IP address if offline
        /// </summary>
        public MonitoredParameter IPAddressParameter
        {
            get
            {
                 // Changing IsOnline does not raise a change for this property. RefreshIpAddress,
                 // called from SetMonitors, raises it instead.
                 return IsOnline ? _activeIpAddressParameter : _ipAddressParameter;
            }
        }
        public MonitoredParameter DHCPEnabledParameter { get; private set; }
        public MonitoredParameter NetStatusParameter { get; private set; }
        public MonitoredParameter NetMessagesPerSecParameter { get; private set; }
        public MonitoredParameter GatewayModeParameter { get; private set; }
        
        /// <summary>
        /// Built by RefreshVlan from the SR strings.
        /// </summary>
        public string VLANStatus { get; private set; }

        public MonitoredParameter SyncJitterParameter { get; set; }
        public MonitoredParameter IsInSyncParameter { get; private set; }

       
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }

            private set
            {
                // A change is raised only when the value actually differs.
                if (value == _isOnline)
                    return;
                _isOnline = value;
                RaisePropertyChanged("IsOnline");
            }
        }

        public bool IsGrandMaster
        {
            get
            {
                return _isGrandMaster;
            }

            set
            {
                // Unlike IsOnline, this raises a change even when the value is the same.
                _isGrandMaster = value;
                RaisePropertyChanged("IsGrandMaster");
            }
        }



        /// <summary>
        /// Order matters here. The old online-state handler and the monitors are released before
        /// Device is replaced, because SetMonitors returns early when Device is null and would
        /// otherwise leave the old parameters monitored.
        /// </summary>
        internal void SetDevice(IDevice device)
        {
            if (Device != null)
            {
                Device.OnlineStateChanged -= OnOnlineStateChanged;
            }
            // Make sure current device is not monitored
            if (_isMonitoring)
            {
                StopMonitors();
            }
            Device = device;

            // With a null device the view model stays detached. Existing parameter objects are
            // kept, but nothing is monitored.
            if (device == null)
            {
                return;
            }

            // Starting from unknown makes the MACAddress getter read the value again for the new
            // device.
            _macAddr = PValue.CreateUnknownPValue();
            // setup the SETUP monitored parameters
            var setup = Device.Menu("SETUP");
            if (setup != null)
            {
                // The active address uses the number of the menu named SETUP, with parameter 10.
                _activeIpAddressParameter = new MonitoredParameter(setup.Number, 10, setup.ParentDevice);
            }
            // setup the ETHERNET_CFG monitored parameters
            var cfg = Device.Menu("ETHERNET_CFG");
            // The menu lookup only decides whether these parameters are created. They are built
            // with menu number 2 directly, not with cfg.Number.
            if (cfg != null)
            {
                _ipAddressParameter = new MonitoredParameter(2, 6, device);
                DHCPEnabledParameter = new MonitoredParameter(2, 5, Device);
                GatewayModeParameter = new MonitoredParameter(2, 25, Device);
                NetStatusParameter = new MonitoredParameter(2, 3, Device);
                NetMessagesPerSecParameter = new MonitoredParameter(2, 4, Device);
                
                // unhook prev vlan changed
                if(_vlanEnabledParameter != null)
                {
                    _vlanEnabledParameter.PropertyChanged -= OnVlanSettingsChanged;
                }
                if(_vlanIdParameter != null)
                {
                    _vlanIdParameter.PropertyChanged -= OnVlanSettingsChanged;
                }
                // VLAN parameters
                _vlanEnabledParameter = new MonitoredParameter(2, 30, Device);
                if (_vlanEnabledParameter != null)
                {
                    _vlanEnabledParameter.PropertyChanged += OnVlanSettingsChanged;
                }
                _vlanIdParameter = new MonitoredParameter(2, 31, Device);
                if (_vlanIdParameter != null)
                {
                    _vlanIdParameter.PropertyChanged += OnVlanSettingsChanged;
                }
                // Sets the initial VLANStatus from the values of the new parameters.
                RefreshVlan();
            }

            // setup the GRANDMASTER menu monitored parameters
            var gm = device.Menu(11);
            if(gm != null)
            {
                // unhook prev gmMAC address changed
                if(GrandMasterMACAddressParameter != null)
                {
                    GrandMasterMACAddressParameter.PropertyChanged -= OnMACAddressParameterPropertyChanged;
                }
                GrandMasterMACAddressParameter = new MonitoredParameter(gm.Number,
                                                                        5,
                                                                        Device);
                // hook to listen for gmMAC address change
                if (GrandMasterMACAddressParameter != null)
                {
                    GrandMasterMACAddressParameter.PropertyChanged += OnMACAddressParameterPropertyChanged;
                }
                SyncJitterParameter = new MonitoredParameter(gm.Number, 6, Device);
                
                IsInSyncParameter = new MonitoredParameter(gm.Number, 8, Device);
            }

            // StartMonitors sets IsOnline again inside SetMonitors, but the value here decides
            // whether it is called at all.
            IsOnline = device.OnlineState == OnlineState.Online;
            if (IsOnline)
            {
                StartMonitors();
            }
            // Subscribed after the parameters exist. The next SetDevice call removes this
            // subscription at its start.
            Device.OnlineStateChanged += OnOnlineStateChanged;
            // Bindings are told that every property changed, so they pick up the replaced
            // parameter objects.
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
        /// Start or stop monitoring when the online state changes
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="newstate">new online state</param>

        internal void OnOnlineStateChanged(object sender, OnlineState newstate)
        {
            // An Unknown state leaves IsOnline and the monitoring state as they are.
            if (newstate == OnlineState.Unknown)
            {
                return;
            }

            IsOnline = newstate == OnlineState.Online;
            if (IsOnline)
            {
                StartMonitors();
            }
            else
            {
                StopMonitors();
            }
        }


        internal void RefreshIpAddress()
        {
            // This reads whichever address parameter matches the current online state. The read is
            // skipped if that parameter was never created because the menu was missing.
            IPAddressParameter?.GetValue();
            // Both notifications are raised even when no parameter was read.
            RaisePropertyChanged(() => IPAddressParameter);
            RaisePropertyChanged(() => DHCPEnabledParameter);
        }

        #region Private Methods
        /// <summary>
        /// Registers or unregisters this view model on each parameter that exists.
        /// _ipAddressParameter and DHCPEnabledParameter are never passed to SetMonitoring;
        /// RefreshIpAddress reads the IP address instead.
        /// </summary>
        private void SetMonitors(bool monitor)
        {
            if (Device == null || _isMonitoring == monitor)
                return;
            _isMonitoring = monitor;
            // The online state is read from the device again, so a call from SetDevice or from the
            // event handler agrees with the device.
            IsOnline = Device.OnlineState == OnlineState.Online;
            if (GatewayModeParameter != null)
            {
                GatewayModeParameter.SetMonitoring(this, monitor);
            }
            if (NetStatusParameter != null)
            {
                NetStatusParameter.SetMonitoring(this, monitor);
            }
            if (NetMessagesPerSecParameter != null)
            {
                NetMessagesPerSecParameter.SetMonitoring(this, monitor);
            }
            if (_vlanEnabledParameter != null)
            {
                _vlanEnabledParameter.SetMonitoring(this, monitor);
            }
            if (_vlanIdParameter != null)
            {
                _vlanIdParameter.SetMonitoring(this, monitor);
            }
            if (GrandMasterMACAddressParameter != null)
            {
                GrandMasterMACAddressParameter.SetMonitoring(this, monitor);
            }
            if (SyncJitterParameter != null)
            {
                SyncJitterParameter.SetMonitoring(this, monitor);
            }
            if (IsInSyncParameter != null)
            {
                IsInSyncParameter.SetMonitoring(this, monitor);
            }
            if (_activeIpAddressParameter != null)
            {
                _activeIpAddressParameter.SetMonitoring(this, monitor);
            }
            
            // These refreshes run both when monitoring starts and when it stops.
            GetMACAddress();
            RefreshIpAddress();
            RefreshVlan();
            // On stop, the grandmaster check and the full notification are skipped.
            if (!monitor)
                return;
            // This runs even when GetMACAddress skipped it because the MAC was unreadable. In that
            // case the MACAddress getter retries the read first.
            RefreshGrandMaster();
            // assume that everything else has to be fresh
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Reads the device parameter named "MacAddress". With no device, or no such parameter, the
        /// cache becomes an unknown value.
        /// </summary>
        private void GetMACAddress()
        {
            
            var macaddr = Device?.Parameter("MacAddress");
            if (macaddr != null)
            {
                _macAddr = macaddr.GetValue();
                if (_macAddr.StatusOk)
                {
                    // RefreshGrandMaster reads MACAddress, which calls back into this method while
                    // the status is not OK. Refreshing only on an OK status stops that loop from
                    // recursing while the MAC stays unreadable.
                    RefreshGrandMaster();
                }
            }
            else
            {
                _macAddr = PValue.CreateUnknownPValue();
            }
        }

        private void OnMACAddressParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to Value matter. Other property notifications from the parameter are
            // ignored.
            if(e.PropertyName == "Value")
            {
                RefreshGrandMaster();
            }
        }

        /// <summary>
        /// If the device is offline, the result is false without reading MACAddress. If it is
        /// online and the grandmaster MAC parameter's Value equals the device MAC Value under ==,
        /// the result is true. With no grandmaster parameter, the flag is left unchanged.
        /// </summary>
        private void RefreshGrandMaster()
        {
            if (GrandMasterMACAddressParameter == null) return;
            IsGrandMaster = IsOnline &&
                            GrandMasterMACAddressParameter.Value == MACAddress.Value;
        }

        private void OnVlanSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                RefreshVlan();
            }
        }

        /// <summary>
        /// If the enabled parameter is missing, VLANStatus stays as it was and no change is raised.
        /// </summary>
        private void RefreshVlan()
        {
            //set status
            if (_vlanEnabledParameter != null)
            {
                // Only a value equal to decimal 1 counts as enabled; any other value gives the
                // disabled text. For example, an enabled value of 1 with an ID of 100 formats
                // SR.VLANEnabled with 100.
                if (_vlanEnabledParameter.Value != (PValue)decimal.One)
                {
                    VLANStatus = SR.VLANDisabled;
                }
                else
                {
                    VLANStatus = string.Format(SR.VLANEnabled, _vlanIdParameter.Value);
                }

                RaisePropertyChanged("VLANStatus");
            }
        }
        #endregion
    }
}
