namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using System.Xml;

    using QuaneniaSoftware.Windows;

    using FenveZa.ActivityShell.Application.Systems;
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.Devices;
    using FenveZa.UICommon.WPFCustomControls.Converters;
    using FenveZa.UICommon.WPFCustomControls.MessageBox;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
    using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
    using FenveZa.Virgo.Views.Options.SafetyViews.State;
    using FenveZa.Virgo.Views.Options.SafetyViews.Utils;

    using NLog;

    #endregion Using Directives

    /// <summary>
    /// View Model behind the network setup view.
    /// </summary>
    public class NetworkViewModel : SetupViewModelBase
    {
        #region Constants

        /// <summary>
        /// Minimum firmware that supports Ethernet on the safety module.
        /// </summary>
        private const int EthernetMinimumFirmware = 2080002;

        /// <summary>
        /// Minimum firmware that supports EtherCAT on the safety module.
        /// </summary>
        private const int EthercatMinimumFirmware = 1070007;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Reference to the logger for this class.
        /// </summary>
        private static Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Network configuration for current network.
        /// </summary>
        private NetworkBase _networkConfiguration;

        /// <summary>
        /// Drive parent of safety option.
        /// </summary>
        private IDrive _drive;

        /// <summary>
        /// Slot number of physical network parameter.
        /// </summary>
        private ISafetyParameter _networkSlotParameter;

        /// <summary>
        /// Safety option modules that support the network type.
        /// </summary>
        private IOption[] _supportedFieldbusModules;

        /// <summary>
        /// Selected safety option module.
        /// </summary>
        private IOption _selectedFieldbusModule;

        /// <summary>
        /// Selected safety configuration (profile).
        /// </summary>
        private string _selectedConfiguration;

        /// <summary>
        /// Supported firmware Ethernet parameter for SP-DMS3 product.
        /// </summary>
        private ISafetyParameter _supportedFirmwareEthernetUnidriveParameter;

        /// <summary>
        /// Supported firmware Ethernet parameter for RP-DMS3 product.
        /// </summary>
        private ISafetyParameter _supportedFirmwareEthernetDigitaxParameter;

        /// <summary>
        /// Supported firmware EtherCAT parameter for SP-DMS3 product.
        /// </summary>
        private ISafetyParameter _supportedFirmwareEthercatUnidriveParameter;

        /// <summary>
        /// Supported firmware EtherCAT parameter for RP-DMS3 product.
        /// </summary>
        private ISafetyParameter _supportedFirmwareEthercatDigitaxParameter;

        private string _profileDescription;
        #endregion Fields

        /// <summary>
        /// Occurs whenever a new configuration is set for the network.
        /// </summary>
        public event EventHandler NetworkConfigurationChanged;


        /// <summary>
        /// Gets the network configuration for the current network.
        /// </summary>
        public INetworkConfiguration NetworkConfiguration
        {
            get
            {
                return _networkConfiguration;
            }
        }

        /// <summary>
        /// Gets the network type parameter.
        /// </summary>
        public ISafetyParameter NetworkTypeParameter { get; private set; }

        /// <summary>
        /// Gets or sets the network properties of the current network.
        /// </summary>
        public ObservableCollection<ISafetyParameter> NetworkProperties { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this selected network type has settings.
        /// </summary>
        public bool HasNetworkSettings { get; set; }

        /// <summary>
        /// Gets the option modules that support the selected network type.
        /// </summary>
        public IOption[] SupportedFieldbusModules
        {
            get
            {
                return _supportedFieldbusModules;
            }

            private set
            {
                // SequenceEqual throws on a null argument, so assigning null once the array exists
                // would fail here; the only caller always passes an array, possibly empty. The
                // first assignment always passes because the field starts null.
                if ((_supportedFieldbusModules == null) || (!_supportedFieldbusModules.SequenceEqual(value)))
                {
                    _supportedFieldbusModules = value;
                    RaisePropertyChanged("SupportedFieldbusModules");

                    // Ensure selected option is updated if the supported option array changes.
                    if ((value != null) && (value.Length > 0))
                    {
                        // Prefer option in the configured network slot.
                        SelectedFieldbusModule =
                            value.FirstOrDefault(m => m.SlotNumber == _networkSlotParameter.Value.AsInt);

                        if (SelectedFieldbusModule == null)
                        {
                            // Select the first supported option module.
                            SelectedFieldbusModule = value.FirstOrDefault();
                        }
                    }
                    else
                    {
                        SelectedFieldbusModule = null;
                    }

                    // HasMultipleSupportedFieldbusModules reads SupportedFieldbusModules.Length,
                    // so it has to be raised after the array is stored.
                    RaisePropertyChanged("HasMultipleSupportedFieldbusModules");
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected fieldbus module.
        /// </summary>
        public IOption SelectedFieldbusModule
        {
            get
            {
                return _selectedFieldbusModule;
            }

            set
            {
                if (_selectedFieldbusModule != value)
                {
                    _log.Debug("Changing selected fieldbus module from '" + _selectedFieldbusModule?.Classifier.DeviceName
                        + "' to '" + value?.Classifier.DeviceName
                        + "'.");

                    if (_selectedFieldbusModule != null)
                    {
                        // The handler is removed from the old module before the field is replaced.
                        // Otherwise a module that is no longer selected would keep firing Validate
                        // on firmware changes.
                        _selectedFieldbusModule.PropertyChanged -= OnSelectedFieldbusModule_PropertyChanged;
                    }

                    _selectedFieldbusModule = value;

                    if (_selectedFieldbusModule != null)
                    {
                        _selectedFieldbusModule.PropertyChanged += OnSelectedFieldbusModule_PropertyChanged;

                        // Update the slot number parameter.
                        _log.Debug($"Setting network slot number to {_selectedFieldbusModule.SlotNumber}.");
                        // Choosing a module writes its slot number back into the SafetyNetworkSlot
                        // parameter. Selection and parameter therefore stay in step, and the next
                        // rebuild will prefer this same slot.
                        _networkSlotParameter.Value = _selectedFieldbusModule.SlotNumber;
                    }
                    else
                    {
                        _log.Debug($"Setting network slot number to its default value because there is no selected fieldbus module.");
                        // With no module selected, the slot parameter goes back to its default
                        // rather than keeping the slot of a module that no longer qualifies.
                        _networkSlotParameter.DefaultValue();
                    }

                    RaisePropertyChanged("SelectedFieldbusModule");

                    // Update the network configuration with the new option module.
                    NetworkConfiguration.FieldbusModule = value;

                    // Validate runs on every real change of module, because the firmware checks
                    // depend on which module is selected.
                    Validate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected configuration.
        /// </summary>
        public string SelectedConfiguration
        {
            get
            {
                return _selectedConfiguration;
            }

            set
            {
                if (_selectedConfiguration != value)
                {
                    _selectedConfiguration = value;
                    UpdateProfileDescription();
                    RaisePropertyChanged("SelectedConfiguration");
                }
            }
        }

        public string ProfileDescription
        {
            get { return _profileDescription; }
            set { _profileDescription = value; RaisePropertyChanged("ProfileDescription"); }
        }

        /// <summary>
        /// Gets a value indicating whether the drive has multiple safety modules which
        /// support the selected network type.
        /// </summary>
        public bool HasMultipleSupportedFieldbusModules
        {
            get
            {
                // This throws while SupportedFieldbusModules is still null, before the first
                // RebuildSupportedFieldbusModules. Initialise always creates a configuration,
                // which builds the array, so the binding must not read it before Initialise.
                return SupportedFieldbusModules.Length > 1;
            }
        }

        /// <summary>
        /// Gets the command to load the selected profile as current setup.
        /// </summary>
        public ICommand LoadConfigurationCommand { get; private set; }

        /// <summary>
        /// Gets the command to save current setup as profile file.
        /// </summary>
        public ICommand SaveConfigurationCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the current setup is savable as profile file.
        /// </summary>
        public bool CanSaveConfiguration
        {
            get
            {
                return CanSave();
            }
        }

        /// <summary>
        /// Gets the list of profiles available for the selected network.
        /// The IDictionary is <Name,Path> for each profile.
        /// </summary>
        public Dictionary<string, string> Profiles
        {
            get
            {
                return AllApplicableProfiles();
            }
        }

        /// <summary>
        /// Gets whether FSoE safety is set up: the FSoE network is chosen and the system page has the
        /// alarm-present signal mapped.
        /// </summary>
        public bool IsFSoEProfileConfigured()
        {
            return NetworkConfiguration.NetworkType == NetworkType.FSoE && _mainViewModel.SystemSetup.IsAlarmPresentMapped();
        }

        /// <summary>
        /// Initialises the sub-view
        /// </summary>
        /// <param name="mainViewModel">Main view model</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Initialise can run again on the same instance, for example after LoadProfile. That
            // is why the steps below guard against creating commands twice and unhook handlers
            // before hooking them.
            base.Initialise(mainViewModel);

            if (LoadConfigurationCommand == null)
            {
                LoadConfigurationCommand = new DelegateCommand<string>(LoadProfile, CanLoadProfile);
            }

            if (SaveConfigurationCommand == null)
            {
                SaveConfigurationCommand = new DelegateCommand(Save, CanSave);
            }

            NetworkProperties = new ObservableCollection<ISafetyParameter>();

            _drive = (_mainViewModel.ViewDevice as IOption)?.ParentDrive;

            if (_drive != null)
            {
                // Unhook event if it was already hooked up.
                _drive.SlotChanged -= OnDrive_SlotChanged;

                // Subscribe to event to update the validation if a slot is changed.
                _drive.SlotChanged += OnDrive_SlotChanged;
            }

            _networkSlotParameter =
                mainViewModel.ParameterFactory.GenerateSafetyParameter("SafetyNetworkSlot", this, true);

            // The array passed as the restriction currently holds the single value 3.
            int[] restrictedNetworkTypes = RestrictNetworkTypesDependingOnDatabase();

            NetworkTypeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(
                "SafetyNetwork", this, restrictedNetworkTypes, true);

            _supportedFirmwareEthernetUnidriveParameter =
                mainViewModel.ParameterFactory.GenerateSafetyParameter("FfeGt8Version", this, true);

            _supportedFirmwareEthernetDigitaxParameter =
                mainViewModel.ParameterFactory.GenerateSafetyParameter("FfeRrVersion", this, true);

            _supportedFirmwareEthercatUnidriveParameter =
                mainViewModel.ParameterFactory.GenerateSafetyParameter("EcatGt8Version", this, true);

            _supportedFirmwareEthercatDigitaxParameter =
                mainViewModel.ParameterFactory.GenerateSafetyParameter("EcatRrVersion", this, true);

            // The old configuration is detached and the field cleared, so
            // CreateNetworkConfiguration always builds a fresh one. Its type-equality check would
            // otherwise skip the rebuild when the network type is unchanged, such as after a
            // profile load. The old instance is not disposed on this path.
            if (_networkConfiguration != null)
            {
                _networkConfiguration.IoConfigurationChanged -= OnIoConfigurationChanged;
                _networkConfiguration.ValidationPropertiesChanged -= OnNetworkConfiguration_ValidationPropertiesChanged;
                _networkConfiguration = null;

                // Clear the cached modules and selection so the rebuild re-applies the selection
                // from the slot parameter and hands the module to the new configuration.
                _supportedFieldbusModules = null;
                if (_selectedFieldbusModule != null)
                {
                    _selectedFieldbusModule.PropertyChanged -= OnSelectedFieldbusModule_PropertyChanged;
                    _selectedFieldbusModule = null;
                }
            }

            // This must come after the slot and firmware parameters are created. It rebuilds the
            // supported modules, and the SupportedFieldbusModules setter reads
            // _networkSlotParameter.
            CreateNetworkConfiguration((NetworkType)NetworkTypeParameter.Value.AsInt);

            Validate();

            // The handler is hooked only after the first configuration exists, so the initial
            // value does not trigger a second build. Removing it first avoids a double
            // subscription on re-initialisation.
            NetworkTypeParameter.ParameterValueChanged -= OnNetworkTypeParameterValueChanged;
            NetworkTypeParameter.ParameterValueChanged += OnNetworkTypeParameterValueChanged;
        }

        private int[] RestrictNetworkTypesDependingOnDatabase()
        {
            return new int[] { 3 };
        }

        /// <summary>
        /// Rebuilds the cached list of supported fieldbus modules for the selected network type,
        /// taking into account applicability and conformance requirements.
        /// </summary>
        private void RebuildSupportedFieldbusModules()
        {
            List<IOption> result = new List<IOption>();

            NetworkType networkType = (NetworkType)NetworkTypeParameter.Value.AsInt;
            IDrive drive = (_mainViewModel.ViewDevice as IOption)?.ParentDrive;

            if (drive != null)
            {
                foreach (var slot in drive.Slots)
                {
                    IOption fieldbusModule = slot.Device as IOption;
                    if (fieldbusModule != null)
                    {
                        // Only CIPSafety and FSoE have matching classifiers here. Any other
                        // network type leaves the list empty, which clears the selection and
                        // resets the slot parameter.
                        if ((networkType == NetworkType.CIPSafety)
                            && fieldbusModule.Classifier.IsOneOf(65966, 65973))
                        {
                            // Add Ethernet as an option.
                            result.Add(fieldbusModule);
                        }
                        else if ((networkType == NetworkType.FSoE) && fieldbusModule.Classifier.IsOneOf(65971, 65967))
                        {
                            // Add EtherCAT as an option.
                            result.Add(fieldbusModule);
                        }
                    }
                }
            }

            // Assigning through the property triggers the re-selection logic, but only when the
            // contents differ from the current array.
            SupportedFieldbusModules = result.ToArray();

            _log.Trace("Found " + SupportedFieldbusModules?.Length
                + " fieldbus modules supported by network type " + networkType + ".");
        }

        /// <summary>
        /// Validates the parameters for this control and returns success if all is valid.
        /// </summary>
        /// <returns>A flag representing the outcome of the validation. Success indicates setup is configured;
        /// otherwise this returns not configured.</returns>
        internal override ValidationCode Validate()
        {
            // Both message lists are rebuilt from scratch on each call, so messages never pile up
            // from earlier validations.
            WarningMessages.Clear();
            InformationMessages.Clear();

            ValidationCode validationCode = ValidationCode.Success;

            // Check for any network type specific warnings
            NetworkType networkType = NetworkConfiguration.NetworkType;
            if (networkType.Equals(NetworkType.CIPSafety))
            {
                // CIP Safety settings
                bool cipSafetyFieldbuss = false;
                if (_drive != null)
                {
                    foreach (FenveZa.Slots.ISlot slot in _drive?.Slots)
                    {
                        if (Products.IsOneOf(slot.Device?.Classifier, 65966, 65973))
                        {
                            cipSafetyFieldbuss = true;
                            break;
                        }
                    }
                }

                if (!cipSafetyFieldbuss)
                {
                    WarningMessages.Add(Strings.SR.NetworkWarning_CipSafetyRequiresEthernet);
                }
                else if ((NetworkConfiguration.InputConfiguration == 0) && (NetworkConfiguration.OutputConfiguration == 0))
                {
                    WarningMessages.Add(Strings.SR.NetworkWarning_InputsOutputsRequiredByCipSafety);
                }
            }
            else
            {
                networkType = NetworkConfiguration.NetworkType;
                if (networkType.Equals(NetworkType.FSoE))
                {
                    // FSoE settings
                    NetworkFsoe netConfigFsoe = NetworkConfiguration as NetworkFsoe;
                    if (netConfigFsoe != null)
                    {
                        bool ethercatFieldbuss = false;
                        if (_drive != null)
                        {
                            foreach (FenveZa.Slots.ISlot slot in _drive?.Slots)
                            {
                                if (Products.IsOneOf(slot.Device?.Classifier, 65971, 65967))
                                {
                                    ethercatFieldbuss = true;
                                    break;
                                }
                            }
                        }

                        if (!ethercatFieldbuss)
                        {
                            WarningMessages.Add(Strings.SR.NetworkWarning_FsoeRequiresEtherCAT);
                        }
                        else
                        {
                            IDrive drive = (_mainViewModel.ViewDevice as IOption)?.ParentDrive;
                            bool isEcatSiSafetyModule =
                                Products.IsOneOf(SelectedFieldbusModule?.Classifier, 65967);
                            // drive is not null-checked here. This branch is reached only when
                            // _drive had an EtherCAT slot, and both come from the same ViewDevice.
                            bool isDigitaxHdDrive = drive.Classifier.IsOneOf(Products.DigitaxHDDrives);
                            if (isEcatSiSafetyModule && isDigitaxHdDrive)
                            {
                                string warningText = string.Format(CultureInfo.CurrentCulture,
                                    Strings.SR.WarningMessage_DigitaxSiEtherCatNonConformance,
                                    drive.Classifier.DeviceName);

                                WarningMessages.Add(warningText);
                            }

                            // The ?. means a missing configuration or slave address parameter
                            // gives null, which is not equal to 0, so no warning is raised.
                            if (netConfigFsoe.SelectedInputOutputConfiguration?.Value == 0)
                            {
                                WarningMessages.Add(Strings.SR.NetworkWarning_InputsOutputsRequiredByFsoe);
                            }

                            if (netConfigFsoe.SlaveAddressParameter?.Value.AsInt == 0)
                            {
                                WarningMessages.Add(Strings.SR.NetworkWarning_FsoeSlaveAddress);
                            }
                        }
                    }
                }
            }


            // Check for supported firmware
            if (SelectedFieldbusModule != null)
            {
                VersionNumberToStringConverter firmwareConverter = new VersionNumberToStringConverter
                {
                    ZeroString = ""
                };

                // Determine the name of the network module.
                string moduleName = SelectedFieldbusModule.Classifier.DeviceName;

                int slotNumber = SelectedFieldbusModule.SlotNumber;
                // A slot number of 0 means the module's slot is not yet known. The
                // SafetyNetworkSlot parameter is used only in the messages and log, never to pick
                // the module.
                if (slotNumber == 0)
                {
                    // Slot setup might not have completed so use the value of the network setting 
                    // parameter instead.
                    slotNumber = _networkSlotParameter.Value.AsInt;

                    _log.Warn($"Selected fieldbus module has invalid slot number 0 so using value {slotNumber} from parameter SafetyNetworkSlot instead.");
                }

                string networkName = NetworkTypeParameter.MnemonicCaption;
                // DetermineMinimumFirmware returns 0 when no parameter matches or lookup fails. In
                // that case no firmware is reported as old.
                int minimumFirmware = DetermineMinimumFirmware(SelectedFieldbusModule);
                string minimumFirmwareStr = firmwareConverter.Convert(minimumFirmware, null, null, CultureInfo.InvariantCulture) as string;
                int selectedFirmware = SelectedFieldbusModule.FirmwareVersion;
                string selectedFirmwareStr = firmwareConverter.Convert(selectedFirmware, null, null, CultureInfo.InvariantCulture) as string;

                _log.Debug($"Validating that firmware for {moduleName} module in slot {slotNumber} is {minimumFirmwareStr} or higher.");

                // Only an online drive's firmware is reliable. So only there does old firmware set
                // a specific validation code; offline results are information messages only.
                if (SelectedFieldbusModule.ParentDrive.IsOnline)
                {
                    // Check the actual firmware version.
                    if (selectedFirmware < minimumFirmware)
                    {
                        WarningMessages.Add(
                            string.Format(CultureInfo.CurrentCulture,
                                Strings.SR.NetworkWarning_FieldbusHasOldFirmware,
                                networkName, selectedFirmwareStr, moduleName, slotNumber, minimumFirmwareStr));
                        validationCode = ValidationCode.NetworkSetupIncompatibleFieldbusFirmware;

                        _log.Debug($"Online {moduleName} module in slot {slotNumber} has old firmware {selectedFirmwareStr}.");
                    }
                }
                else
                {
                    // The module is an offline drive so we can't know the firmware version for certain unless it has been set.
                    if (selectedFirmware == 0)
                    {
                        InformationMessages.Add(
                            string.Format(CultureInfo.CurrentCulture,
                                Strings.SR.NetworkWarning_FieldbusHasUnknownFirmware,
                                moduleName, slotNumber, networkName));
                        _log.Debug($"Offline {moduleName} module in slot {slotNumber} has unknown firmware.");
                    }
                    else
                    {
                        if (selectedFirmware < minimumFirmware)
                        {
                            InformationMessages.Add(
                                string.Format(CultureInfo.CurrentCulture,
                                    Strings.SR.NetworkWarning_FieldbusHasOldFirmware,
                                    networkName, selectedFirmwareStr, moduleName, slotNumber, minimumFirmwareStr));

                            _log.Debug($"Offline {moduleName} module in slot {slotNumber} has old firmware {selectedFirmwareStr}.");
                        }
                        else if (selectedFirmware > minimumFirmware)
                        {
                            // Generate informational firmware message
                            bool isEthercat = SelectedFieldbusModule.Classifier.IsOneOf(65971, 65967);
                            if (isEthercat)
                            {
                                InformationMessages.Add(
                                    string.Format(CultureInfo.CurrentCulture,
                                        Strings.SR.NetworkWarning_FieldbusHasNewFirmware,
                                        moduleName, selectedFirmwareStr, slotNumber, minimumFirmwareStr));

                                _log.Debug($"Offline {moduleName} module in slot {slotNumber} has firmware {selectedFirmwareStr} which is newer than the minimum version {minimumFirmwareStr}.");
                            }
                        }
                    }
                }
            }

            // If we have warning messages and no better validation code then set failure message
            if (WarningMessages.Any() && (validationCode == ValidationCode.Success))
            {
                validationCode = ValidationCode.NetworkSetupFailed;
            }

            return validationCode;
        }

        /// <summary>
        /// Perform any necessary actions before safety network components are downloaded
        /// to the drive.
        /// </summary>
        /// <param name="info">Information that can aid with preparations for downloaded
        /// data.</param>
        /// <returns>True on success; false if activity should halt prior to download.</returns>
        internal override bool PreDownloadTasks(ConfigurationAndCheckInfo info)
        {
            // This assumes Initialise has run. _networkConfiguration is null before that.
            return _networkConfiguration.PreDownloadTasks(info);
        }

        /// <summary>
        /// Perform any necessary actions after safety network components are downloaded
        /// to the drive.
        /// </summary>
        /// <param name="info">Information that can aid with preparations for downloaded
        /// data.</param>
        /// <returns>True on success; false if an error occured.</returns>
        internal override bool PostDownloadTasks(ConfigurationAndCheckInfo info)
        {
            return _networkConfiguration.PostDownloadTasks(info);
        }

        /// <summary>
        /// Performs the necessary tasks to dispose this object
        /// </summary>
        public override void Dispose()
        {
            if (NetworkTypeParameter != null)
            {
                NetworkTypeParameter.ParameterValueChanged -= OnNetworkTypeParameterValueChanged;
            }

            if (_networkConfiguration != null)
            {
                _networkConfiguration.IoConfigurationChanged -= OnIoConfigurationChanged;
                _networkConfiguration.ValidationPropertiesChanged -= OnNetworkConfiguration_ValidationPropertiesChanged;
            }

            if (_drive != null)
            {
                _drive.SlotChanged -= OnDrive_SlotChanged;
            }

            if (_selectedFieldbusModule != null)
            {
                _selectedFieldbusModule.PropertyChanged -= OnSelectedFieldbusModule_PropertyChanged;
            }

            // The configuration is disposed only after its events have been unhooked above.
            _networkConfiguration?.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Refreshes the help context.
        /// </summary>
        internal override void RefreshHelp()
        {
            string groupId = "NETWORK_ALL_SETUP";
            IGroup group = GetGroup(_mainViewModel.ViewDevice, groupId);
            if (group != null)
            {
                SetHelpPanelSelection(group);
            }
            else
            {
                SetHelpPanelSelection(null);
            }
        }

        /// <summary>
        /// Creates network configuration instance based on network type.
        /// </summary>
        /// <param name="networkType">Network type.</param>
        private void CreateNetworkConfiguration(NetworkType networkType)
        {
            // When the type is unchanged the existing configuration and its settings are kept, and
            // none of the change events below are raised.
            if ((_networkConfiguration == null) || (_networkConfiguration.NetworkType != networkType))
            {
                if (_networkConfiguration != null)
                {
                    _networkConfiguration.IoConfigurationChanged -= OnIoConfigurationChanged;
                    _networkConfiguration.ValidationPropertiesChanged -= OnNetworkConfiguration_ValidationPropertiesChanged;
                    // The old configuration is unhooked before disposal so it cannot call Validate
                    // on this view model once it is disposed.
                    _networkConfiguration.Dispose();
                }

                switch (networkType)
                {
                    case NetworkType.CIPSafety:
                        _networkConfiguration = new NetworkCipSafety();
                        break;

                    case NetworkType.FSoE:
                        _networkConfiguration = new NetworkFsoe();
                        break;

                    case NetworkType.ProfiSafe:
                        _networkConfiguration = new NetworkProfiSafe();
                        break;

                    // Any unrecognised type, including NetworkType.None, becomes NetworkNone, so
                    // _networkConfiguration is never left null after this call.
                    default:
                        _networkConfiguration = new NetworkNone();
                        break;
                }

                _networkConfiguration.Initialise(_mainViewModel);

                // Setup the network properties
                NetworkProperties.Clear();
                foreach (ISafetyParameter prop in _networkConfiguration.Properties)
                {
                    NetworkProperties.Add(prop);
                }

                _networkConfiguration.IoConfigurationChanged += OnIoConfigurationChanged;
                _networkConfiguration.ValidationPropertiesChanged += OnNetworkConfiguration_ValidationPropertiesChanged;

                // Subscribers are told only after the new properties have been copied and the
                // handlers hooked, so they see a complete configuration.
                RaiseNetworkConfigurationChangedEvent();

                HasNetworkSettings = NetworkProperties.Count > 0;
                RaisePropertyChanged("HasNetworkSettings");
                RaisePropertyChanged("NetworkConfiguration");
                RaisePropertyChanged("CanSaveConfiguration");
                // Raising Profiles makes the binding call AllApplicableProfiles again, which also
                // resets SelectedConfiguration to the first profile found.
                RaisePropertyChanged("Profiles");

                // Although driven in part by the selected network type, in reality the supported fieldbus modules
                // are determined by the installed drive actually having a fieldbus module which supports the 
                // selected network type and conforms to that.
                RebuildSupportedFieldbusModules();
            }
        }

        /// <summary>
        /// Raises the <see cref="NetworkConfigurationChanged"/> event.
        /// </summary>
        private void RaiseNetworkConfigurationChangedEvent()
        {
            // The wait cursor covers the subscriber calls, which may be slow.
            using (new NestedWaitCursor())
            {
                // Copying the delegate first means a subscriber removed between the check and the
                // call cannot cause a null call.
                EventHandler handler = NetworkConfigurationChanged;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }

                _log.Info("Network configuration has changed");
            }
        }

        /// <summary>
        /// Determines a human readable profile description with optional language
        /// tag and appends it to the ProfileDescription.
        /// Instead of the Description value XmlNode,
        /// the initial 4 digit alphanumeric string in the XML profile can be used to describe
        /// the function of the safety profile.
        /// E.g. STO/S1 etc.
        /// </summary>
        private void UpdateProfileDescription()
        {
            // In priority order, try to use the profile's description of the profile:
            // current language if there is one
            // english if not
            // first description of the array if no english
            // nothing if no description
            Dictionary<string, string> descriptions = new Dictionary<string, string>();
            if (_selectedConfiguration != null)
            {
                // The reader is not in a using block, so an exception while reading leaves the
                // file open until it is collected. Reading a malformed file throws to the caller
                // of the SelectedConfiguration setter.
                XmlReader reader = XmlReader.Create(_selectedConfiguration);
                while (reader.ReadToFollowing("Description"))
                {
                    var lang = reader.GetAttribute("Language");
                    var desc = reader.GetAttribute("Value");
                    if (lang != null && desc != null)
                    {
                        // Dictionary.Add throws if two Description elements share a Language,
                        // which breaks the profile selection.
                        descriptions.Add(lang, desc);
                    }
                }

                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string description;
                if (descriptions.TryGetValue(language, out description))
                {
                    ProfileDescription = $"{Strings.SR.ProfileDescription}: {description}";
                }
                else if (descriptions.TryGetValue("en", out description))
                {
                    ProfileDescription = $"{Strings.SR.ProfileDescription}: {description}";
                }
                else if (descriptions.Count > 0)
                {
                    // With no current-language or English entry, "first" follows Dictionary
                    // enumeration order. After adds only, with no removals, this is in practice
                    // the first Description in the file.
                    var element = descriptions.First();
                    ProfileDescription = $"{Strings.SR.ProfileDescription}: {element.Value}";
                }
                else
                {
                    ProfileDescription = "";
                }

                reader.Close();
            }
            else
            {
                ProfileDescription = "";
            }
        }

        /// <summary>
        /// Determines the minimum supported firmware version for the specified fieldbus module.
        /// </summary>
        /// <param name="fieldbusOption">Option of the fieldbus module to determine the minimum firmware version for.</param>
        /// <returns>The minimum firmware version based on the matching parameter of the drive.</returns>
        private int DetermineMinimumFirmware(IOption fieldbusOption)
        {
            int minimumFirmware = 0;

            bool isEthernet = fieldbusOption.Classifier.IsOneOf(65966, 65973);
            bool isEtherCat = fieldbusOption.Classifier.IsOneOf(65971, 65967);
            // A drive that matches neither classifier list gets no parameter, and the minimum
            // stays 0.
            bool isUnidrive =
                fieldbusOption.ParentDrive.Classifier.IsOneOf(5, 1, 2, 3, 12, 13, 14);
            bool isDigitax =
                fieldbusOption.ParentDrive.Classifier.IsOneOf(17, 16, 15);

            try
            {
                ISafetyParameter parameter = null;
                if (isEthernet)
                {
                    if (isUnidrive)
                    {
                        parameter = _supportedFirmwareEthernetUnidriveParameter;
                    }
                    else if (isDigitax)
                    {
                        parameter = _supportedFirmwareEthernetDigitaxParameter;
                    }
                }
                else if (isEtherCat)
                {
                    if (isUnidrive)
                    {
                        parameter = _supportedFirmwareEthercatUnidriveParameter;
                    }
                    else if (isDigitax)
                    {
                        parameter = _supportedFirmwareEthercatDigitaxParameter;
                    }
                }

                if (parameter != null)
                {
                    // The minimum comes from a drive database parameter, not from the
                    // EthernetMinimumFirmware or EthercatMinimumFirmware constants, which are not
                    // read here.
                    minimumFirmware = parameter.Value.AsInt;

                    _log.Debug($"Using minimum firmware {minimumFirmware} from parameter {parameter.Identifier} ({parameter.Name}).");
                }
                else
                {
                    _log.Warn("Failed to find parameter for minimum firmware version of fieldbus module, despite Safety firmware being V01.05 or above.");
                }
            }
            catch (Exception e)
            {
                _log.Warn("Failed to find minimum firmware version for fieldbus module, despite Safety firmware being V01.05 or above: " + e.Message + ".");
            }

            return minimumFirmware;
        }

        /// <summary>
        /// Gets a collection of profiles that are eligible for the selected network.
        /// </summary>
        /// <returns>A collection of profiles as <Name, Path>.</returns>
        private Dictionary<string, string> AllApplicableProfiles()
        {
            Dictionary<string, string> profiles = new Dictionary<string, string>();
            if (_networkConfiguration == null)
            {
                return profiles;
            }

            IOption option = _mainViewModel.ViewDevice as IOption;
            if (option == null)
            {
                _log.Warn("Cannot load configuration file, ViewDevice not IOption");
                return profiles;
            }

            string productName = option.Classifier.Product.Name;
            // Profiles live under DataFilesPath/Safety/<product name>/<network type name>.
            // Renaming a NetworkType value moves its profile folder.
            string folder = Path.Combine(SystemInfo.DataFilesPath, "Safety", productName, _networkConfiguration.NetworkType.ToString());
            if (Directory.Exists(folder))
            {
                // Keys are file names without extension. Names differing only in extension cannot
                // clash, since only *.cfg is listed.
                profiles = Directory.EnumerateFiles(folder, "*.cfg", SearchOption.TopDirectoryOnly).ToDictionary(Path.GetFileNameWithoutExtension, path => path);
            }

            if (profiles.Count > 0)
            {
                // This getter has a side effect. Each read of Profiles selects the first profile,
                // which overwrites any earlier choice and re-reads that file's description.
                SelectedConfiguration = profiles.First().Value;
            }

            return profiles;
        }

        /// <summary>
        /// Loads and applies the applicable safety configuration file as the current setting.
        /// </summary>
        /// <param name="profileFilepath">Profile file path to load.</param>
        private void LoadProfile(string profileFilepath)
        {
            using (new NestedWaitCursor())
            {
                // On failure, nothing is re-initialised and the current setup stays as it was.
                ParameterFileStatus status = _mainViewModel.LoadFromMacroFile(profileFilepath);
                if (status != ParameterFileStatus.OK)
                {
                    MessageBox.Show(
                        "Failed to apply profile, (Error: " + System.Enum.GetName(typeof(ParameterFileStatus), status) + ")",
                        "Profile Error",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error,
                        System.Windows.MessageBoxResult.None);
                    return;
                }

                // After a successful load every sub-view is re-initialised from the loaded
                // parameters before any validation runs, because cross-view checks need all views
                // current. Encoder and scope are validated only, not re-initialised.
                _mainViewModel.NetworkSetup.Initialise(_mainViewModel);
                _mainViewModel.SystemSetup.Initialise(_mainViewModel);
                _mainViewModel.InputsSetup.Initialise(_mainViewModel);
                _mainViewModel.OutputsSetup.Initialise(_mainViewModel);
                _mainViewModel.FunctionsSetup.Initialise(_mainViewModel);
                _mainViewModel.NetworkSetup.Validate();
                _mainViewModel.SystemSetup.Validate();
                _mainViewModel.InputsSetup.Validate();
                _mainViewModel.OutputsSetup.Validate();
                _mainViewModel.FunctionsSetup.Validate();
                _mainViewModel.EncoderSetup.Validate();
                _mainViewModel.ScopeSetup.Validate();
            }
        }

        /// <summary>
        /// Returns whether a profile (safety configuration file) can currently be loaded.
        /// </summary>
        /// <param name="profileFilepath">Profile file path to load.</param>
        /// <returns>True if a profile can be loaded; otherwise false.</returns>
        private bool CanLoadProfile(string profileFilepath)
        {
            // Only existence is checked; an unreadable or invalid file is reported by
            // LoadProfile's status message instead.
            if (!File.Exists(profileFilepath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the current configured safety setup can be saved as a applicable safety configuration file.
        /// </summary>
        /// <returns>Whether current setup can be saved as a safety configuration file.</returns>
        private bool CanSave()
        {
            // Always false, so SaveConfigurationCommand can never run and CanSaveConfiguration is
            // always false.
            return false;
        }

        /// <summary>
        /// Saves the current setup as a profile file. Saving is not supported, so this does nothing.
        /// </summary>
        private void Save()
        {
        }

        /// <summary>
        /// Manages network type parameter update.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnNetworkTypeParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            PValue value = e.NewValue;
            try
            {
                // Update the NetworkConfiguration for the new NetworkType.
                NetworkType networkType = (NetworkType)value.AsInt;

                CreateNetworkConfiguration(networkType);

                Validate();
            }
            catch (Exception ex)
            {
                _log.Warn("Illegal network type: value = " + value.AsInt + ", " + ex.Message);
                // The fallback leaves a NetworkNone configuration but does not revalidate, so
                // messages from before the failure may stay.
                CreateNetworkConfiguration(NetworkType.None);
            }
        }

        /// <summary>
        /// Manages the IO configuration changed event from the network module.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnIoConfigurationChanged(object sender, EventArgs e)
        {
            // An I/O change notifies subscribers as well as revalidating. A plain
            // validation-property change only revalidates.
            RaiseNetworkConfigurationChangedEvent();

            Validate();
        }

        /// <summary>
        /// Manages the validation properties changed event from the network module.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnNetworkConfiguration_ValidationPropertiesChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void OnDrive_SlotChanged(object sender, SlotChangedEventArgs e)
        {
            _log.Debug($"Slot {e.SlotNumber} device changed to '{e.NewOption?.Classifier.DeviceName}'.");

            // A slot change only revalidates. The supported module list is not rebuilt, so a newly
            // inserted module only appears after the network type changes or Initialise runs.
            Validate();
        }

        /// <summary>
        /// Handles property change events for any module which is currently selected.
        /// </summary>
        /// <param name="sender">Object initiating the property change event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSelectedFieldbusModule_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only FirmwareVersion matters, because it is the only module property that Validate
            // compares.
            if (e.PropertyName == "FirmwareVersion")
            {
                IOption module = sender as IOption;
                if (module != null)
                {
                    _log.Debug($"Firmware version changed to {module.FirmwareVersion} on selected {module.Classifier.DeviceName} module in slot {module.SlotNumber}.");

                    Validate();
                }
            }
        }

    }
}
