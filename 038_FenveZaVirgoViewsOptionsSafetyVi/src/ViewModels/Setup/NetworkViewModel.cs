/*
 * Backs the safety network setup page: the network type parameter decides which NetworkBase
 * subclass is built, and that configuration's properties are copied into NetworkProperties for the
 * view. The list of supported fieldbus modules is rebuilt from the parent drive's slots in two
 * cases: when the configuration is recreated and when a slot changes. The chosen module is written
 * to the SafetyNetworkSlot parameter and handed to the configuration. Validate gathers warnings
 * and information messages about missing modules, I/O setup and firmware compatibility, and each
 * subscribed change event runs it again. Initialise must run before anything else is used, because
 * it creates the commands, both parameters and the first configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.DeviceCompatibility;
using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary> A view model that represents the safety network setup page. </summary>
    public class NetworkViewModel : SetupViewModelBase
    {
        /// <summary> The logger </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary> The current network configuration. </summary>
        private NetworkBase _networkConfiguration;

        /// <summary> The drive. </summary>
        private IDrive _drive;

        /// <summary> The network slot parameter </summary>
        private ISafetyParameter _networkSlotParameter;

        /// <summary> The supported fieldbus modules. </summary>
        private IOption[] _supportedFieldbusModules;

        /// <summary> The selected fieldbus module. </summary>
        private IOption _selectedFieldbusModule;

        /// <summary> The selected configuration. </summary>
        private string _selectedConfiguration;

        /// <summary> Description of the profile. </summary>
        private string _profileDescription;

        /// <summary>
        /// Network type of the last profile that LoadProfile applied. A network type change or an
        /// I/O configuration change resets it to NetworkType.None. Validate adds the
        /// profile-enabled message only while this is FSoE.
        /// </summary>
        public NetworkType ProfileLoaded;

        /// <summary> Event queue for all listeners interested in NetworkConfigurationChanged events. </summary>
        public event EventHandler NetworkConfigurationChanged;

        /// <summary> Gets the network configuration currently in use. </summary>
        public INetworkConfiguration NetworkConfiguration => _networkConfiguration;

        /// <summary> Gets or sets the network type parameter. </summary>
        public ISafetyParameter NetworkTypeParameter { get; private set; }

        /// <summary> Gets or sets the network properties. </summary>
        public ObservableCollection<ISafetyParameter> NetworkProperties { get; set; }

        /// <summary> True to show, false to hide the network settings. </summary>
        public bool HasNetworkSettings { get; set; }

        /// <summary>
        /// Modules in the drive's slots that match the current network type. The setter acts only
        /// when nothing is cached or the new array differs element by element. It then picks the
        /// module whose slot number equals the SafetyNetworkSlot parameter, or else the first
        /// module. For example, with modules in slots 2 and 4 and the parameter at 4, the slot 4
        /// module is chosen; with the parameter at 1, slot 2 is chosen. An empty array clears the
        /// selection.
        /// </summary>
        public IOption[] SupportedFieldbusModules
        {
            get => _supportedFieldbusModules;
            private set
            {
                // SequenceEqual throws on a null argument, so a non-null array must be assigned;
                // RebuildSupportedFieldbusModules, the only writer, always passes one, possibly
                // empty.
                if (_supportedFieldbusModules == null || !_supportedFieldbusModules.SequenceEqual(value))
                {
                    _supportedFieldbusModules = value;
                    RaisePropertyChanged("SupportedFieldbusModules");
                    if (value != null && value.Length > 0)
                    {
                        // Reads _networkSlotParameter, which Initialise creates before the first
                        // rebuild can reach this setter.
                        SelectedFieldbusModule =
                            value.FirstOrDefault(m => m.SlotNumber == _networkSlotParameter.Value.AsInt);
                        // No matching module sits in the slot the parameter names, so the first
                        // one is used; the SelectedFieldbusModule setter then writes that module's
                        // slot number back into the parameter.
                        if (SelectedFieldbusModule == null)
                        {
                            SelectedFieldbusModule = value.FirstOrDefault();
                        }
                    }
                    else
                    {
                        SelectedFieldbusModule = null;
                    }

                    // Raised on each change because HasMultipleSupportedFieldbusModules is
                    // computed from this array and raises nothing itself.
                    RaisePropertyChanged("HasMultipleSupportedFieldbusModules");
                }
            }
        }

        /// <summary>
        /// Fieldbus module the network runs on. A change moves the PropertyChanged subscription
        /// from the old module to the new one, so that firmware changes rerun Validate. It also
        /// writes the module's slot number into SafetyNetworkSlot, or resets that parameter to its
        /// default when the value is null. Finally it hands the module to the current configuration
        /// and revalidates. Assigning the instance already held does nothing.
        /// </summary>
        public IOption SelectedFieldbusModule
        {
            get => _selectedFieldbusModule;
            set
            {
                if (_selectedFieldbusModule != value)
                {
                    Logger.Debug(
                        $"Changing selected fieldbus module from '{_selectedFieldbusModule?.Classifier.DeviceName}' to '{value?.Classifier.DeviceName}'.");
                    // Unhooks the outgoing module, otherwise a module that is no longer selected
                    // would still trigger validation when its firmware changes.
                    if (_selectedFieldbusModule != null)
                    {
                        _selectedFieldbusModule.PropertyChanged -= OnSelectedFieldbusModule_PropertyChanged;
                    }

                    _selectedFieldbusModule = value;
                    if (_selectedFieldbusModule != null)
                    {
                        _selectedFieldbusModule.PropertyChanged += OnSelectedFieldbusModule_PropertyChanged;
                        Logger.Debug($"Setting network slot number to {_selectedFieldbusModule.SlotNumber}.");
                        // The slot number is stored as a decimal parameter value; the
                        // SupportedFieldbusModules setter reads it back with AsInt to restore this
                        // selection after a rebuild.
                        _networkSlotParameter.Value =
                            (decimal) _selectedFieldbusModule.SlotNumber;
                    }
                    else
                    {
                        Logger.Debug(
                            $"Setting network slot number to its default value because there is no selected fieldbus module.");
                        // With no module, the slot parameter returns to its default instead of
                        // keeping the slot of a module that is gone.
                        _networkSlotParameter.DefaultValue();
                    }

                    RaisePropertyChanged("SelectedFieldbusModule");

                    // The configuration must already exist here; CreateNetworkConfiguration builds
                    // it before calling RebuildSupportedFieldbusModules, which is the path that
                    // reaches this setter.
                    NetworkConfiguration.FieldbusModule = value;

                    Validate();
                }
            }
        }

        /// <summary> Gets or sets the selected configuration. </summary>
        public string SelectedConfiguration
        {
            get => _selectedConfiguration;
            set
            {
                // A new path rereads that file's descriptions through UpdateProfileDescription
                // before the change is announced, so ProfileDescription is already current when
                // the view reacts.
                if (_selectedConfiguration != value)
                {
                    _selectedConfiguration = value;
                    UpdateProfileDescription();
                    RaisePropertyChanged("SelectedConfiguration");
                }
            }
        }

        /// <summary> Gets or sets a description of the profile. </summary>
        public string ProfileDescription
        {
            get => _profileDescription;
            set
            {
                // No equality check, so every assignment raises PropertyChanged, even with the
                // same text.
                _profileDescription = value;
                RaisePropertyChanged("ProfileDescription");
            }
        }

        /// <summary> True if multiple fieldbus modules supported. </summary>
        public bool HasMultipleSupportedFieldbusModules => SupportedFieldbusModules.Length > 1;

        /// <summary> Gets the load configuration command. </summary>
        /// <value> The load configuration command. </value>
        public ICommand LoadConfigurationCommand { get; private set; }

        /// <summary> Gets the save configuration command. </summary>
        /// <value> The save configuration command. </value>
        public ICommand SaveConfigurationCommand { get; private set; }


        /// <summary>
        ///     Determine if the current setup configuration should be saved.
        /// </summary>
        /// <value> Whether this instance can save configuration. </value>
        public bool CanSaveConfiguration
        {
            // Uses CanSave, the same predicate the save command uses, so the property and the
            // command agree.
            get => CanSave();
        }

        /// <summary>
        ///     Gets the profiles that are applicable to the current
        ///     network type.
        /// </summary>
        /// <value> The profiles. </value>
        public Dictionary<string, string> Profiles
        {
            // Each read rescans the profile directory. When files are found, it also sets
            // SelectedConfiguration to the first one, which parses that file's description.
            get => AllApplicableProfiles();
        }

        /// <summary> Is FSoE safety configured?</summary>
        /// <returns> A boolean indicating whether FSoE safety functions are setup.</returns>
        public bool IsFSoEProfileConfigured()
        {
            // True only when the current configuration is FSoE and the system setup page reports
            // IsAlarmPresentMapped; LoadProfile's revalidation relies on the system page being
            // initialised first.
            return NetworkConfiguration.NetworkType == NetworkType.FSoE && this._mainViewModel.SystemSetup.IsAlarmPresentMapped();
        }

        /// <summary> Initialises the network viewmodel. </summary>
        /// <param name="mainViewModel"> The main view model. </param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Initialise can run more than once, because LoadProfile calls it again. For that
            // reason the commands are created only once, and handlers are removed before they are
            // added.
            if (LoadConfigurationCommand == null)
            {
                // The load command takes the profile path as its parameter; CanLoadProfile enables
                // it only when that file exists.
                LoadConfigurationCommand = new DelegateCommand<string>(LoadProfile, CanLoadProfile);
            }

            if (SaveConfigurationCommand == null)
            {
                SaveConfigurationCommand = new DelegateCommand(Save, CanSave);
            }

            // A fresh collection on every call; CreateNetworkConfiguration fills it, and no
            // PropertyChanged is raised for NetworkProperties itself.
            NetworkProperties = new ObservableCollection<ISafetyParameter>();

            // Subscribe to slot changed events on _drive.
            _drive = (mainViewModel.ViewDevice as IOption)?.ParentDrive;
            if (_drive != null)
            {
                // Removing before adding leaves exactly one subscription when Initialise runs
                // again on the same drive.
                _drive.SlotChanged -= OnDrive_SlotChanged;
                _drive.SlotChanged += OnDrive_SlotChanged;
            }

            // Set up network slot parameter.
            _networkSlotParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("SafetyNetworkSlot", this, true);

            // Restrict the list of allowed network types.
            int[] networkTypeValues = RestrictNetworkTypesDependingOnDatabase();

            // Set up network type parameter and subscribe to allowed network types
            NetworkTypeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter("SafetyNetwork", this, networkTypeValues, true);

            // Dispose of any existing NetworkConfiguration so that new event subscribers are not created.
            if (_networkConfiguration != null)
            {
                // Detaches the old configuration's events so that its changes no longer reach this
                // view model.
                _networkConfiguration.IoConfigurationChanged -= OnIoConfigurationChanged;
                _networkConfiguration.ValidationPropertiesChanged -= OnNetworkConfiguration_ValidationPropertiesChanged;
                // Setting the field to null forces CreateNetworkConfiguration to build a new
                // configuration even when the network type is unchanged, because it rebuilds only
                // on null or on a type change.
                _networkConfiguration = null;

                // Clear the cached modules and selection so the rebuild re-applies the selection
                // from the slot parameter and hands the module to the new configuration.
                _supportedFieldbusModules = null;
                if (_selectedFieldbusModule != null)
                {
                    // Unhooked before it is dropped, so the old module's firmware changes stop
                    // triggering Validate.
                    _selectedFieldbusModule.PropertyChanged -= OnSelectedFieldbusModule_PropertyChanged;
                    _selectedFieldbusModule = null;
                }
            }

            // Get and initialise the current network configuration.
            CreateNetworkConfiguration((NetworkType) NetworkTypeParameter.Value.AsInt);

            // Validate ready for initial view
            // The parameter values may not reflect the status of installed network product.
            Validate();

            // Subscribed only after the configuration is built and validated, so the initial setup
            // does not run the handler; the removal first keeps one handler across repeated
            // Initialise calls.
            NetworkTypeParameter.ParameterValueChanged -= OnNetworkTypeParameterValueChanged;
            NetworkTypeParameter.ParameterValueChanged += OnNetworkTypeParameterValueChanged;
        }

        /// <summary> Restricts network types depending on database. </summary>
        /// <returns> An int[]. </returns>
        private int[] RestrictNetworkTypesDependingOnDatabase()
        {
            // Returns a fixed one-element array, which Initialise passes to
            // GenerateEnumRadioParameter as the allowed values of the network type parameter.
            return new []
            {
                3
            };
        }

        /// <summary>
        ///     Rebuild the collection of fieldbus modules that support the selected network type
        ///     and select a fieldbus module. To be called when the network type is changed or the
        ///     target device's slot configuration changes.
        /// </summary>
        private void RebuildSupportedFieldbusModules()
        {
            // Walks each slot of the view device's parent drive and keeps each option whose
            // classifier matches one of two product codes for the selected type. CIP Safety and
            // FSoE each have their own pair, and any other type gives an empty list.
            var supportedOptions = new List<IOption>();

            var networkType = (NetworkType) NetworkTypeParameter.Value.AsInt;

            // Looks the drive up again from the current view device rather than using _drive; with
            // no drive the list stays empty.
            var drive = (_mainViewModel.ViewDevice as IOption)?.ParentDrive;
            if (drive != null)
            {
                foreach (var slot in drive.Slots)
                {
                    if (slot.Device is IOption option)
                    {
                        if (networkType == NetworkType.CIPSafety &&
                            Products.IsOneOf(option.Classifier, 65966, 65973))
                        {
                            supportedOptions.Add(option);
                        }
                        else if (networkType == NetworkType.FSoE && Products.IsOneOf(option.Classifier, 65971,
                                     65967))
                        {
                            supportedOptions.Add(option);
                        }
                    }
                }
            }

            // Assigned through the property so that its setter compares, reselects and announces;
            // an empty array clears the selection and resets the slot parameter to its default.
            SupportedFieldbusModules = supportedOptions.ToArray();
            Logger.Trace($"Found {SupportedFieldbusModules?.Length} fieldbus modules supported by network type {networkType}.");
        }

        /// <summary> Validates this instance. </summary>
        /// <returns> A boolean, which is true if validation succedded. </returns>
        internal override ValidationCode Validate()
        {

            // Clear any existing warnings before starting validation
            WarningMessages.Clear();
            InformationMessages.Clear();

            // Success is the default validation state.
            var code = ValidationCode.Success;

            // Without an option as the view device, nothing is checked and SystemFailed is
            // returned, with both message lists left empty.
            var viewDevice = _mainViewModel.ViewDevice as IOption;
            if (viewDevice == null)
            {
                return ValidationCode.SystemFailed;
            }

            // Check that network module configuration in slot is appropriate to the network type selected.

            var networkType = NetworkConfiguration.NetworkType;

            // If CiP Safety is selected with Ethernet in the selected slot then a CiP Safety network is required.
            if (networkType.Equals(NetworkType.CIPSafety))
            {
                // Searches every slot of the drive, not only the selected one, for either of the
                // CIP Safety product codes used in RebuildSupportedFieldbusModules. With no drive
                // the flag stays false and the missing-module warning is added.
                bool cipSafetyEthernetModule = false;
                if (_drive != null)
                {
                    foreach (ISlot slot in _drive?.Slots)
                    {
                        if (Products.IsOneOf(slot.Device?.Classifier, 65966, 65973))
                        {
                            cipSafetyEthernetModule = true;
                            break;
                        }
                     }
                }

                if (!cipSafetyEthernetModule)
                {
                    WarningMessages.Add(SR.NetworkWarning_CipSafetyRequiresEthernet);
                }
                else if (NetworkConfiguration.InputConfiguration == 0
                         && NetworkConfiguration.OutputConfiguration == 0)
                {
                    // Reached only when a suitable module exists: an input configuration and an
                    // output configuration of zero together mean no safety data is exchanged.
                    WarningMessages.Add(SR.NetworkWarning_InputsOutputsRequiredByCipSafety);
                }
            }
            else
            {
                networkType = NetworkConfiguration.NetworkType;
                // If FSoE is selected with EtherCAT in the selected slot then a FSoE network is required.
                if (networkType.Equals(NetworkType.FSoE))
                {
                    // The FSoE checks need NetworkFsoe members; if the configuration is another
                    // class, no FSoE-specific warnings are produced.
                    var networkFsoe = NetworkConfiguration as NetworkFsoe;
                    if (networkFsoe != null)
                    {
                        // Same any-slot search as the CIP Safety branch, using the FSoE pair of
                        // product codes.
                        bool cipSafetyEthernetModule = false;
                        if (_drive != null)
                        {
                            foreach (ISlot slot in _drive?.Slots)
                            {
                                if (Products.IsOneOf(slot.Device?.Classifier, 65971, 65967))
                                {
                                    cipSafetyEthernetModule = true;
                                    break;
                                }

                            }
                        }
                        if (!cipSafetyEthernetModule)
                        {
                            WarningMessages.Add(SR.NetworkWarning_FsoeRequiresEtherCAT);
                        }
                        else
                        {
                            // Warns when the selected module has the second FSoE product code and
                            // the drive's classifier is in the drive set listed in Products; the
                            // warning text names the drive.
                            bool secondaryFsoeOption = Products.IsOneOf(SelectedFieldbusModule?.Classifier, 65967);

                            bool digitaxHdDrive =
                                Products.IsOneOf(_drive.Classifier, Products.DigitaxHDDrives);

                            if (secondaryFsoeOption && digitaxHdDrive)
                            {
                                WarningMessages.Add(
                                    string.Format(SR.WarningMessage_DigitaxSiEtherCatNonConformance,
                                        _drive.Classifier.DeviceName));
                            }

                            // A null selection or a null parameter compares as not equal to zero,
                            // so these two warnings appear only when a value is present and is
                            // zero.
                            if (networkFsoe.SelectedInputOutputConfiguration?.Value == 0)
                            {
                                WarningMessages.Add(SR.NetworkWarning_InputsOutputsRequiredByFsoe);
                            }

                            if (networkFsoe.SlaveAddressParameter?.Value.AsInt == 0)
                            {
                                WarningMessages.Add(SR.NetworkWarning_FsoeSlaveAddress);
                            }

                            // Only informational: the ignore-signature parameter set to 1 while it
                            // is visible gives a note and no warning, so it never fails
                            // validation.
                            if (networkFsoe.IgnoreSigParamVisible &&
                                networkFsoe.IgnoreSignatureParameter.Value.UnsignedFixedPointValue ==
                                1UL)
                            {
                                InformationMessages.Add(SR.InformationMessage_FSoESigIgnored);
                            }

                        }
                    }
                }
            }

            // Check that the correct network product is installed in the selected slot.
            if (SelectedFieldbusModule != null)
            {
                // Firmware checks run only with a selected module and a network type other than
                // None.
                networkType = NetworkConfiguration.NetworkType;
                if (!networkType.Equals(NetworkType.None))
                {
                    int networkSlotNumber = SelectedFieldbusModule.SlotNumber;
                    NetworkType expectedNetworkType = NetworkConfiguration.NetworkType;
                    // A module that reports slot 0 falls back to the slot held in
                    // SafetyNetworkSlot; this number is used only in the messages and log lines
                    // below.
                    if (networkSlotNumber == 0)
                    {
                        networkSlotNumber = _networkSlotParameter.Value.AsInt;
                        Logger.Warn($"Selected fieldbus module has invalid slot number 0 " +
                            $"so using value {networkSlotNumber} from parameter SafetyNetworkSlot instead.");
                    }

                    // Offline with firmware version 0 means the version is not known, so only an
                    // information message is added and the compatibility table is not consulted.
                    if (!_drive.IsOnline && SelectedFieldbusModule.FirmwareVersion == 0)
                    {
                        string networkTypeName = NetworkTypeParameter.MnemonicCaption;
                        string productName = SelectedFieldbusModule.Classifier.DeviceName;
                        InformationMessages.Add(string.Format(SR.NetworkWarning_FieldbusHasUnknownFirmware, productName, networkSlotNumber, networkTypeName));
                        Logger.Debug($"Offline {productName} module in slot {networkSlotNumber} has unknown firmware.");
                    }
                    else
                    {
                        // Compatibility is judged for the view device's classifier and the network
                        // type. Each failing result except NotInWhiteList adds a warning and sets
                        // NetworkSetupIncompatibleFieldbusFirmware when the drive is online. When
                        // the drive is offline, the same text goes to InformationMessages and the
                        // code is unchanged.
                        DeviceCompatibility.DeviceCompatibility deviceCompatibility =
                            new DeviceCompatibility.DeviceCompatibility(viewDevice.Classifier, expectedNetworkType);

                        CompatibilityResult deviceValid = deviceCompatibility.DeviceValid(
                            SelectedFieldbusModule.Classifier,
                            SelectedFieldbusModule.FirmwareVersion);

                        // For example, an online module below the minimum gives a warning that
                        // names the network type, the current version, the product, the slot and
                        // the minimum version, and it sets the firmware failure code.
                        if (deviceValid == CompatibilityResult.BelowMinimum)
                        {
                            string minimumFirmware = deviceCompatibility.Minimum(SelectedFieldbusModule.Classifier);
                            string networkTypeName = NetworkTypeParameter.MnemonicCaption;
                            string firmwareVersion =
                                deviceCompatibility.VersionToString(SelectedFieldbusModule.FirmwareVersion);
                            string productName = SelectedFieldbusModule.Classifier.DeviceName;
                            if (_drive.IsOnline)
                            {
                                WarningMessages.Add(string.Format(SR.NetworkWarning_FieldbusHasBelowMinimumFirmwareVersion, networkTypeName, firmwareVersion, productName, networkSlotNumber, minimumFirmware));
                                code = _drive.IsOnline ? ValidationCode.NetworkSetupIncompatibleFieldbusFirmware : code;
                            }
                            else
                            {
                                InformationMessages.Add(string.Format(SR.NetworkWarning_FieldbusHasBelowMinimumFirmwareVersion, networkTypeName, firmwareVersion, productName, networkSlotNumber, minimumFirmware));
                            }

                            Logger.Debug($"Online {productName} module in slot {networkSlotNumber} below minimum firmware version installed {firmwareVersion}.");
                        }
                        else if (deviceValid == CompatibilityResult.AboveMaximum)
                        {
                            string maximumFirmware = deviceCompatibility.Maximum(SelectedFieldbusModule.Classifier);
                            string networkTypeName = NetworkTypeParameter.MnemonicCaption;
                            string currentVersion =
                                deviceCompatibility.VersionToString(SelectedFieldbusModule.FirmwareVersion);
                            string productName = SelectedFieldbusModule.Classifier.DeviceName;
                            if (_drive.IsOnline)
                            {
                                WarningMessages.Add(string.Format(SR.NetworkWarning_FieldbusHasAboveMaximumFirmwareVersion, networkTypeName, currentVersion, productName, networkSlotNumber, maximumFirmware));
                                code = ValidationCode.NetworkSetupIncompatibleFieldbusFirmware;
                            }
                            else
                            {
                                InformationMessages.Add(string.Format(SR.NetworkWarning_FieldbusHasAboveMaximumFirmwareVersion, networkTypeName, currentVersion, productName, networkSlotNumber, maximumFirmware));
                            }

                            Logger.Debug($"Online {productName} module in slot {networkSlotNumber} above maximum firmware version installed {currentVersion}.");
                        }
                        else if (deviceValid == CompatibilityResult.InBlackList)
                        {
                            // The black-list text from the compatibility table is put into the
                            // message so the user sees which versions are excluded.
                            string blackList = deviceCompatibility.Blacklist(SelectedFieldbusModule.Classifier);
                            string networkTypeName = NetworkTypeParameter.MnemonicCaption;
                            string version =
                                deviceCompatibility.VersionToString(SelectedFieldbusModule.FirmwareVersion);
                            string productName = SelectedFieldbusModule.Classifier.DeviceName;
                            if (_drive.IsOnline)
                            {
                                WarningMessages.Add(string.Format(SR.NetworkWarning_FieldbusFirmwareVersionInBlackList, networkTypeName, version, productName, networkSlotNumber, blackList));
                                code = ValidationCode.NetworkSetupIncompatibleFieldbusFirmware;
                            }
                            else
                            {
                                InformationMessages.Add(string.Format(SR.NetworkWarning_FieldbusFirmwareVersionInBlackList, networkTypeName, version, productName, networkSlotNumber, blackList));
                            }

                            Logger.Debug($"Online {productName} module in slot {networkSlotNumber} has firmware version installed {version} that is in the black list: {blackList}.");
                        }
                        else if (deviceValid == CompatibilityResult.NotInWhiteList)

                        {
                            // A version outside the white list is only reported as information,
                            // online or offline, and never changes the code.
                            string whiteList = deviceCompatibility.Whitelist(SelectedFieldbusModule.Classifier);
                            string networkTypeName = NetworkTypeParameter.MnemonicCaption;
                            string version =
                                deviceCompatibility.VersionToString(SelectedFieldbusModule.FirmwareVersion);
                            string productName = SelectedFieldbusModule.Classifier.DeviceName;
                            InformationMessages.Add(string.Format(SR.NetworkWarning_FieldbusFirmwareVersionNotInWhiteList1, networkTypeName, version, productName, networkSlotNumber, whiteList));
                            Logger.Debug($"Online {productName} module in slot {networkSlotNumber} has firmware version installed {version} that is not in the white list: {whiteList}.");
                        }
                        else if (deviceValid == CompatibilityResult.Invalid)
                        {
                            string networkTypeName = NetworkTypeParameter.MnemonicCaption;
                            string version =
                                deviceCompatibility.VersionToString(SelectedFieldbusModule.FirmwareVersion);
                            string productName = SelectedFieldbusModule.Classifier.DeviceName;
                            // An Invalid result means the module is not usable with this network
                            // type at all; online it fails validation in the same way as a
                            // firmware mismatch.
                            if (_drive.IsOnline)
                            {
                                WarningMessages.Add(string.Format(SR.NetworkWarning_FieldbusInvalid, networkTypeName, productName, networkSlotNumber));
                                code = ValidationCode.NetworkSetupIncompatibleFieldbusFirmware;
                            }
                            else
                            {

                                InformationMessages.Add(string.Format(SR.NetworkWarning_FieldbusInvalid, networkTypeName, productName, networkSlotNumber));

                            }

                            Logger.Debug($"Online {productName} module in slot {networkSlotNumber} is invalid, or not in the compatibility list.");
                        }
                    }
                }
            }

            // Reported only while the last loaded profile was FSoE, no network type or I/O change
            // has reset ProfileLoaded since, and the FSoE setup is still configured.
            if (ProfileLoaded == NetworkType.FSoE && this.IsFSoEProfileConfigured())
            {
                this.InformationMessages.Add(SR.InformationMessage_FSoEProfileEnabled);
            }

            // Any warning with no more specific failure turns the result into NetworkSetupFailed,
            // while a firmware failure code set above is kept. Information messages never affect
            // the code. For example, CIP Safety with a module but zero inputs and outputs gives
            // one warning and NetworkSetupFailed.
            if (WarningMessages.Any() && code == ValidationCode.Success)
            {
                code = ValidationCode.NetworkSetupFailed;
            }

            return code;
        }

        internal override bool PreDownloadTasks(ConfigurationAndCheckInfo info)
        {
            // Forwards to the current configuration, which Initialise must already have created.
            return this._networkConfiguration.PreDownloadTasks(info);
        }

        internal override bool PostDownloadTasks(ConfigurationAndCheckInfo info)
        {
            // Forwards to the current configuration, as PreDownloadTasks does.
            return this._networkConfiguration.PostDownloadTasks(info);
        }

        /// <summary> Cleans up any resources used by this instance. </summary>
        public override void Dispose()
        {
            // Detaches each handler this class attaches, on the network type parameter, the
            // configuration, the drive and the selected module, before the configuration and then
            // the base are disposed.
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

            _networkConfiguration?.Dispose();

            base.Dispose();
        }

        internal override void RefreshHelp()
        {
            string stringID = "NETWORK_ALL_SETUP";
            // Points the help panel at the device's NETWORK_ALL_SETUP group, or clears the
            // selection when the device has no such group.
            IGroup networkGroup = GetGroup(_mainViewModel.ViewDevice, stringID);

            if (networkGroup != null)
            {
                SetHelpPanelSelection(networkGroup);
            }
            else
            {
                SetHelpPanelSelection(null);
            }
        }

        /// <summary> Creates a network configuration. </summary>
        /// <param name="networkType"> Type of the network. </param>
        private void CreateNetworkConfiguration(NetworkType networkType)
        {
            // Rebuilds only when there is no configuration or the type changes, so repeated events
            // for the same type keep the existing configuration and its parameter objects.
            if (_networkConfiguration == null || _networkConfiguration.NetworkType != networkType)
            {
                if (_networkConfiguration != null)
                {
                    _networkConfiguration.IoConfigurationChanged -= OnIoConfigurationChanged;
                    _networkConfiguration.ValidationPropertiesChanged -= OnNetworkConfiguration_ValidationPropertiesChanged;
                    // The old configuration is unhooked and disposed before its replacement is
                    // created.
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
                    // Any type without a case, including None and out-of-range values cast from an
                    // int, gets NetworkNone.
                    default:
                        _networkConfiguration = new NetworkNone();
                        break;
                }

                // Must be initialised before its Properties are read, so that the list copied into
                // the view is populated.
                _networkConfiguration.Initialise(_mainViewModel);

                // Get the network configuration properties for the view
                NetworkProperties.Clear();

                foreach (ISafetyParameter property in _networkConfiguration.Properties)
                {
                    NetworkProperties.Add(property);
                }

                // Handlers are attached only after the properties are copied, so events raised
                // while the configuration initialises are not seen here.
                _networkConfiguration.IoConfigurationChanged += OnIoConfigurationChanged;
                _networkConfiguration.ValidationPropertiesChanged +=
                        OnNetworkConfiguration_ValidationPropertiesChanged;

                // Advise the listeners that the network configuration has changed
                RaiseNetworkConfigurationChangedEvent();

                // Update the view
                HasNetworkSettings = NetworkProperties.Count > 0;

                // HasNetworkSettings and the computed properties raise nothing themselves, so each
                // one is announced by name. Profiles is reread by the view and picks the first
                // file for the new type.
                RaisePropertyChanged("HasNetworkSettings");
                RaisePropertyChanged("NetworkConfiguration");
                RaisePropertyChanged("CanSaveConfiguration");
                RaisePropertyChanged("Profiles");

                // Runs last because the module setter hands the selection to this new
                // configuration. The setter reselects only when the list differs from the cached
                // one, which is why Initialise clears that cache before rebuilding.
                RebuildSupportedFieldbusModules();
            }
        }

        /// <summary>
        ///     Raises the network configuration changed event.
        /// </summary>
        private void RaiseNetworkConfigurationChangedEvent()
        {
            // A wait cursor is held while listeners run. The handler is copied to a local before
            // the null check, so an unsubscribe cannot clear it between the check and the call.
            using (new NestedWaitCursor())
            {
                // Raise the NetworkConfigurationChanged event.
                EventHandler changedEvent = NetworkConfigurationChanged;
                changedEvent?.Invoke(this, new EventArgs());
                Logger.Info("Network configuration has changed");
            }
        }

        /// <summary> Updates the profile description. </summary>
        private void UpdateProfileDescription()
        {
            // Maps each Description element's Language attribute to its Value attribute, skipping
            // elements that lack either one; a repeated language makes Add throw. The text shown
            // comes from the current UI culture's two-letter language, then "en", then the first
            // entry enumerated, and is otherwise empty. For example, with de and en entries under
            // a French UI, the en text is used.
            Dictionary<string, string> languageToTextMap = new Dictionary<string, string>();

            if (_selectedConfiguration != null)
            {
                // The selected configuration string is used as the input URI, so it must be a
                // readable file path; the reader is closed once the lookup is done.
                XmlReader reader = XmlReader.Create(_selectedConfiguration);

                while (reader.ReadToFollowing("Description"))
                {
                    string language = reader.GetAttribute("Language");
                    string value = reader.GetAttribute("Value");
                    if (language != null && value != null)
                    {
                        languageToTextMap.Add(language, value);
                    }
                }

                var cultureLanguage = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (languageToTextMap.TryGetValue(cultureLanguage, out var description))
                {
                    ProfileDescription = $"{SR.ProfileDescription}: {description}";
                }
                else if (languageToTextMap.TryGetValue("en", out description))
                {
                    ProfileDescription = $"{SR.ProfileDescription}: {description}";
                }
                else if (languageToTextMap.Count > 0)
                {
                    var first = languageToTextMap.First();
                    ProfileDescription = $"{SR.ProfileDescription}: {first.Value}";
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

        /// <summary> Gets the available profiles that can be loaded. </summary>
        /// <returns> A map of all applicable profiles. </returns>
        private Dictionary<string, string> AllApplicableProfiles()
        {
            // Lists the *.cfg files in DataFilesPath/Safety/<product name>/<network type>, keyed
            // by file name without extension and mapped to the full path, so X.cfg gives key X.
            // The map comes back empty with no configuration, a view device that is not an option,
            // or a missing folder.
            Dictionary<string, string> configurations = new Dictionary<string, string>();

            if (_networkConfiguration == null)
            {
                return configurations;
            }

            IOption viewDevice = _mainViewModel.ViewDevice as IOption;

            if (viewDevice == null)
            {
                Logger.Warn("Cannot load configuration file, ViewDevice not IOption");
                return configurations;
            }

            string productName = viewDevice.Classifier.Product.Name;
            string profileDirectory = Path.Combine(SystemInfo.DataFilesPath, "Safety", productName, this._networkConfiguration.NetworkType.ToString());

            if (Directory.Exists(profileDirectory))
            {
                configurations = Directory.EnumerateFiles(profileDirectory, "*.cfg")
                    .ToDictionary(Path.GetFileNameWithoutExtension, path => path);
            }

            if (configurations.Count > 0)
            {
                // Selecting the first file fills ProfileDescription; with no files, the previous
                // selection and description are left as they are.
                SelectedConfiguration = configurations.First().Value;
            }

            return configurations;
        }

        /// <summary> Loads the profile. </summary>
        /// <param name="profileFilepath"> The profile filepath. </param>
        private void LoadProfile(string profileFilepath)
        {
            using (new NestedWaitCursor())
            {
                // Applies the macro file through the main view model. On any status but Ok, an
                // error box shows the status name and nothing is reinitialised or revalidated.
                ParameterFileStatus parameterStatus = _mainViewModel.LoadFromMacroFile(profileFilepath);

                if (parameterStatus != ParameterFileStatus.Ok)
                {
                    FenveZa.UICommon.WPFCustomControls.MessageBox.MessageBox.Show(
                        "Failed to apply profile, (Error: " + Enum.GetName(typeof(ParameterFileStatus), parameterStatus) + ")",
                        "Profile Error",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error);
                    return;
                }

                // Set only after a successful load and before the pages are reinitialised, so the
                // revalidation below can add the FSoE profile message.
                ProfileLoaded = this.NetworkConfiguration.NetworkType;

                // Reinitialise the setup pages with the configuration parameters from the drive.
                _mainViewModel.SystemSetup.Initialise(this._mainViewModel);
                _mainViewModel.InputsSetup.Initialise(this._mainViewModel);
                _mainViewModel.OutputsSetup.Initialise(this._mainViewModel);
                _mainViewModel.NetworkSetup.Initialise(this._mainViewModel);
                _mainViewModel.FunctionsSetup.Initialise(this._mainViewModel);

                // Each page is validated only after all pages are reinitialised, so cross-page
                // checks such as the FSoE alarm mapping see the loaded values. The encoder and
                // scope pages are validated without being reinitialised.
                _mainViewModel.SystemSetup.Validate();
                _mainViewModel.InputsSetup.Validate();
                _mainViewModel.OutputsSetup.Validate();
                _mainViewModel.NetworkSetup.Validate();
                _mainViewModel.FunctionsSetup.Validate();
                _mainViewModel.EncoderSetup.Validate();
                _mainViewModel.ScopeSetup.Validate();
            }
        }

        /// <summary> Query if the profile file path can be loaded. </summary>
        /// <param name="profileFilepath"> The profile file path. </param>
        /// <returns> True if it is valid to load the profile, else false. </returns>
        private bool CanLoadProfile(string profileFilepath)
        {
            // Enables loading only for an existing file; a null or empty path also gives false.
            if (!File.Exists(profileFilepath))
            {
                return false;
            }

            return true;
        }

        /// <summary> Query if the configuration can be saved. </summary>
        /// <returns> True if a configuration can be saved, else false. </returns>
        private bool CanSave()
        {
            // Always false, so the save command stays disabled and CanSaveConfiguration reads
            // false.
            return false;
        }

        /// <summary> Saves this instance. </summary>
        private void Save()
        {
        }

        /// <summary>
        /// Recreates the configuration for the new type, which also rebuilds the module list, then
        /// clears ProfileLoaded and revalidates. If anything throws, the code falls back to a None
        /// configuration without revalidating and leaves ProfileLoaded as it was.
        /// </summary>
        private void OnNetworkTypeParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            PValue value = e.NewValue;
            try
            {
                // Casting an int to the enum does not throw; values with no case in
                // CreateNetworkConfiguration get NetworkNone.
                var networkType = (NetworkType) value.AsInt;
                CreateNetworkConfiguration(networkType);
                ProfileLoaded = NetworkType.None;
                this.Validate();
            }
            catch (Exception exception)
            {
                Logger.Warn("Illegal network type: value = " + value.AsInt + ", " + exception.Message);
                CreateNetworkConfiguration(NetworkType.None);
            }
        }

        /// <summary>
        /// An I/O layout change invalidates a loaded profile, so listeners are told, ProfileLoaded
        /// is cleared and validation runs again.
        /// </summary>
        private void OnIoConfigurationChanged(object sender, EventArgs e)
        {
            RaiseNetworkConfigurationChangedEvent();
            ProfileLoaded = NetworkType.None;
            this.Validate();
        }

        private void OnNetworkConfiguration_ValidationPropertiesChanged(object sender, EventArgs e)
        {
            // The configuration reports changes to values that its checks depend on, so the
            // warnings are recomputed.
            this.Validate();
        }

        private void OnDrive_SlotChanged(object sender, SlotChangedEventArgs e)
        {
            Logger.Debug($"Slot {e.SlotNumber} device changed to '{e.NewOption?.Classifier.DeviceName}'.");
            // A device added, removed or swapped in any slot can change which modules match, so
            // the list and the selection are rebuilt.
            RebuildSupportedFieldbusModules();
        }

        private void OnSelectedFieldbusModule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FirmwareVersion changes revalidate, because firmware drives the compatibility
            // checks; other property changes on the module are ignored.
            if (e.PropertyName == nameof(IDevice.FirmwareVersion))
            {
                if (sender is IOption option)
                {
                    Logger.Debug($"Firmware version changed to {option.FirmwareVersion} on selected {option.Classifier.DeviceName} module in slot {option.SlotNumber}.");
                    Validate();
                }
            }
        }
    }
}
