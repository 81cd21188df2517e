/*
 * Backs the discovery settings dialog. It edits a `DiscoverySettings` object, either the one
 * passed in or a clone of the service defaults, through bindable properties for RTU and Ethernet
 * scanning, the RTU node range and per-port or per-interface selection. Row view models are built
 * lazily from `AllSerialPorts` and `AllNetworkInterfaces`. Their selection events add or remove
 * entries in the matching exclusion list, and excluding every entry of a kind turns that kind off.
 * The two enable setters switch the other kind back on, so the pair never ends both off.
 * `SaveSettingsExecute` pushes changes to the service only when the defaults were being edited,
 * and persists `ScanOnStart` to user settings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Comms.Discovery;
using FenveZa.Services.Discovery;

namespace FenveZa.Comms.UI.ViewModels
{
    public class DiscoverySettingsDialogViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Both imports are filled by `SatisfyImports` at the top of the constructor, before
        /// `ConnectionSettings` and `RestoreUserSettings` use them.
        /// </summary>
        [Import]
        private IDeviceDiscovery _deviceDiscovery;

        [Import("UserSettings", typeof(ISettings))]
        private ISettings _userSettings;

        public DiscoverySettings ConnectionSettings { get; set; }

        public bool? IsRtuEnabled
        {
            get { return ConnectionSettings.ScanRTU; }
            set
            {
                // Turning RTU on while no port is selected clears the exclusions and reselects
                // every port, so the scan never has RTU enabled with nothing to scan. Each
                // reselection fires `OnUpdatedSelectedRtuItems`, whose removal from the
                // just-cleared list has no effect.
                if (value == true && IsRtuEnabled == false)
                {
                    if (RtuProperties.Any(p => p.IsSelected) == false)
                    {
                        ConnectionSettings.ExcludedSerialPorts.Clear();
                        RtuProperties.ToList().ForEach(x => x.IsSelected = true);
                    }
                }
                // A null from the binding is stored as false.
                ConnectionSettings.ScanRTU = value ?? false;
                RaisePropertyChanged(() => IsRtuEnabled);
                // Example: Ethernet is off and the user turns RTU off. Ethernet is then set true,
                // and its setter does not call back here because its value is not false.
                if (value == false && IsEthernetEnabled == false)
                {
                    IsEthernetEnabled = true;
                }
            }
        }

        public bool? IsEthernetEnabled
        {
            get { return ConnectionSettings.ScanEthernet; }
            set
            {
                if (value == true && IsEthernetEnabled == false)
                {
                    if (EthernetProperties.Any(p => p.IsSelected) == false)
                    {
                        ConnectionSettings.ExcludedNetworkInterfaces.Clear();
                        EthernetProperties.ToList().ForEach(x => x.IsSelected = true);
                    }
                }
                ConnectionSettings.ScanEthernet = value ?? false;
                RaisePropertyChanged(() => IsEthernetEnabled);
                // Mirror of the RTU rule: turning Ethernet off while RTU is off switches RTU back
                // on.
                if (value == false && IsRtuEnabled == false)
                {
                    IsRtuEnabled = true;
                }
            }
        }


        private ObservableCollection<RtuViewModel> _rtuProperties;
        public ObservableCollection<RtuViewModel>   RtuProperties
        {
            get
            {
                // Built on first read from the current `ConnectionSettings`. Assigning through the
                // setter raises no change notification and attaches no selection handlers.
                return _rtuProperties ?? (_rtuProperties = GetRtuProperties());
            }
            set { _rtuProperties = value; }
        }

        private ObservableCollection<EthernetViewModel> _ethernetProperties;
        public ObservableCollection<EthernetViewModel> EthernetProperties
        {
            get
            {
                return _ethernetProperties ?? (_ethernetProperties = GetEthernetProperties());
            }
            set { _ethernetProperties = value; }
        }

        public int EndRtuNode
        {
            get {  return ConnectionSettings.EndRtuNode; }
            set
            {
                // Both node properties are notified from either setter, so bindings that compare
                // start against end re-read both values.
                ConnectionSettings.EndRtuNode = value; 
                RaisePropertyChanged(()=>EndRtuNode);
                RaisePropertyChanged(()=>StartRtuNode);
            }
        }

        public int StartRtuNode
        {
            get { return ConnectionSettings.StartRtuNode; }
            set
            {
                ConnectionSettings.StartRtuNode = value;
                RaisePropertyChanged(() => StartRtuNode);
                RaisePropertyChanged(() => EndRtuNode);
            }
        }

        public int MinRtuNode
        {
            // Bounds come from static members of `DiscoverySettings` and are the same for every
            // dialog.
            get { return DiscoverySettings.MinRtuNode; }
        }

        public int MaxRtuNode
        {
            get { return DiscoverySettings.MaxRtuNode; }
        }

        private bool _scanOnStart;
        private bool _editingDefaults;

        public bool ScanOnStart
        {
            get
            {
                return _scanOnStart;
            }
            set
            {
                _scanOnStart = value;
                RaisePropertyChanged(()=>ScanOnStart);
            }
        }

        #endregion // Members

        #region Constructor and Helpers

        public DiscoverySettingsDialogViewModel(DiscoverySettings settings = null)
        {
            Core.IoC.SatisfyImports(this);
            // With no argument, a clone of the service defaults is edited, so the defaults change
            // only when `SaveSettingsExecute` calls `UpdateConnectionSettings`.
            ConnectionSettings = settings ?? _deviceDiscovery.DefaultSettings.Clone();
            // Decides whether saving pushes `ConnectionSettings` back to the service.
            _editingDefaults = (settings == null);
            RestoreUserSettings();
        }

        public bool ShowScanOnStartCheckbox { get; set; }
        public bool ShowApplyAndScanForDrivesButton { get; set; }

        internal void SaveScanOnStartSettings()
        {
            // The flag is persisted only when the dialog shows its checkbox.
            if (ShowScanOnStartCheckbox)
            {
                const string scanOnStart = "Discovery:ScanOnStart";
                var setting = _userSettings.GetSetting(scanOnStart);
                // On the first save the setting is registered; later saves overwrite it. In both
                // cases it is stored as 1 or 0.
                if (setting == null)
                {
                    _userSettings.RegisterSetting(new SettingValue(scanOnStart, (ScanOnStart) ? 1 : 0));
                }
                else
                {
                    setting.Value = (ScanOnStart) ? 1 : 0;
                }
                _userSettings.Save();
            }
        }

        internal void RestoreUserSettings()
        {
            // A missing setting reads as 0, giving false; any nonzero stored value gives true.
            ScanOnStart = (_userSettings.ReadInt("Discovery:ScanOnStart", 0) == 0) ? false : true;
        }
        #endregion // Constructor and Helpers

        #region Commands

        public void SaveSettingsExecute()
        {
            if (_editingDefaults)
            {
                _deviceDiscovery.UpdateConnectionSettings(ConnectionSettings);
            }
            SaveScanOnStartSettings();
        }

        #region Command Helper Methods

        private ObservableCollection<RtuViewModel> GetRtuProperties()
        {
            var items = new ObservableCollection<RtuViewModel>();
            foreach (var comPortInformation in ConnectionSettings.AllSerialPorts)
            {
                // A port is selected unless its number is excluded. The handler is attached after
                // the initializer, so this initial `IsSelected` assignment raises no selection
                // event back into the settings.
                var vm = new RtuViewModel(comPortInformation) { IsSelected = !ConnectionSettings.ExcludedSerialPorts.Contains(comPortInformation.PortNumber) };
                vm.UpdatedSelectedRtuItems += OnUpdatedSelectedRtuItems;
                items.Add(vm);
            }
            return items;
        }

        private ObservableCollection<EthernetViewModel> GetEthernetProperties()
        {
            var items = new ObservableCollection<EthernetViewModel>();
            foreach (var nInterface in ConnectionSettings.AllNetworkInterfaces)
            {
                // Interfaces are matched against the exclusion list by `Id`, not by object
                // reference, so an interface counts as excluded when any entry shares its `Id`.
                EthernetViewModel viewModel = new EthernetViewModel(nInterface)
                                              {
                                                  IsSelected = ConnectionSettings.ExcludedNetworkInterfaces
                                                                                 .Where(x => x.Id == nInterface.Id)
                                                                                 .ToList()
                                                                                 .Count == 0
                                              };
                // As with serial ports, the handler is attached after the initial selection is
                // set.
                viewModel.UpdatedSelectedNetworkInterfaceItems += OnUpdatedSelectedNetworkInterfaceItems;
                items.Add(viewModel);
            }
            return items;
        }

        #endregion // Command Helper Methods

        #endregion // Commands

        #region Events

        private void OnUpdatedSelectedNetworkInterfaceItems(object sender, EventArgs e)
        {
            var nInterface = ((EthernetViewModel) sender);
            if (nInterface.IsSelected)
            {
                // Removal looks the entry up by `Id`, because the stored interface object need not
                // be the same instance as this row's.
                var selectedInterface = ConnectionSettings.ExcludedNetworkInterfaces.FirstOrDefault(x => x.Id == nInterface.OriginalNetworkInterface.Id);
                ConnectionSettings.ExcludedNetworkInterfaces.Remove(selectedInterface);
            }
            else
            {
                ConnectionSettings.ExcludedNetworkInterfaces.Add(nInterface.OriginalNetworkInterface);
            }
            // Example: with two interfaces, deselecting both makes 2 == 2, so Ethernet is
            // disabled. If RTU is also off, that in turn re-enables RTU and may reselect all
            // ports.
            if (ConnectionSettings.ExcludedNetworkInterfaces.Count == ConnectionSettings.AllNetworkInterfaces.Count)
            {
                IsEthernetEnabled = false;
            }
        }

        private void OnUpdatedSelectedRtuItems(object sender, EventArgs e)
        {
            var rtu = ((RtuViewModel) sender);
            if (rtu.IsSelected)
            {
                // Serial ports are tracked by port number, so add and remove work on that value
                // alone.
                ConnectionSettings.ExcludedSerialPorts.Remove(rtu.OriginalComPort.PortNumber);
            }
            else
            {
                ConnectionSettings.ExcludedSerialPorts.Add(rtu.OriginalComPort.PortNumber);
            }
            // Once every port is excluded, RTU is switched off, which re-enables Ethernet if it
            // was off.
            if (ConnectionSettings.ExcludedSerialPorts.Count == ConnectionSettings.AllSerialPorts.Count)
            {
                IsRtuEnabled = false;
            }
        }

        #endregion // Events
    }
}
