/*
 * Models one device from the device database and routes every value read and write through the
 * open value provider, leaving parameters at their database values when none is open. Setting
 * DatabaseDevice rebuilds properties, slots, texts, the first model, mode and region, then the
 * menus, whose map conditions read that configuration. Configuration setters raise events so
 * conditional properties and plug-in limits re-read. Opening or detaching a provider moves
 * ConfigurationState and reports OnlineStateChanged only on a real change. Plug-ins may take over
 * saving, defaulting, resetting and some property reads, with built-in behaviour as fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenveZa.Common.DataObjects;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.DeviceSupport.Plugins;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;
using NLog;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// A drive or option described by the device database (XDB): its configuration (model, mode,
    /// region, language), its menus and parameters, slots, properties, units and mnemonics. Values
    /// come from the value provider (a connection or a parameter file) once one is opened; without
    /// one, parameters hold their database values.
    /// </summary>
    public class Device : DataObject, IDevicePluginSupport
    {
        /// <summary>
        /// How a device stands in a drive stack: a drive (parent) or an option in a drive's slot.
        /// </summary>
        public enum Relationship
        {
            Parent,
            Child
        }

        /// <summary>
        /// What the device is doing that suspends change handling.
        /// </summary>
        public enum ControlState
        {
            None,
            SlotChange
        }

        /// <summary>
        /// The most parameters sent to or read from a value provider in one call.
        /// </summary>
        internal const int CommsBufferSize = 20;

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One fixed type identity returned by TypeGuid for every device, unlike InstanceGuid,
        /// which the constructor makes new for each instance.
        /// </summary>
        private static readonly Guid DeviceTypeGuid = new Guid("5a0e8f53-7d2c-4a4b-9c1e-2f7a9c1d4b61");

        /// <summary>
        /// Guards only the increment in NextRequestId; the dictionaries that are locked use
        /// themselves as the lock object instead.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Dictionary<int, IMenu> _menus = new Dictionary<int, IMenu>();
        private readonly Dictionary<string, IProperty> _properties = new Dictionary<string, IProperty>();
        private readonly Dictionary<int, ISlot> _slots = new Dictionary<int, ISlot>();
        private readonly Dictionary<string, IGroup> _groups = new Dictionary<string, IGroup>();
        private readonly Dictionary<string, IMnemonics> _mnemonics = new Dictionary<string, IMnemonics>();
        /// <summary>
        /// Key is the invariant decimal string of GetKey(menu, parameter); value is the set of user
        /// ids monitoring that parameter. Menu 5, parameter 3 gives (5 &lt;&lt; 16) | 3 = 327683,
        /// stored as "327683". The provider's monitor is told only when a set goes from empty to
        /// one user or back to empty.
        /// </summary>
        private readonly Dictionary<string, HashSet<int>> _monitoring = new Dictionary<string, HashSet<int>>();
        /// <summary>
        /// Request id to the parameter numbers recorded for it by PushValuesRequest;
        /// CompleteRequests empties the whole dictionary at once.
        /// </summary>
        private readonly Dictionary<int, List<ParameterNumber>> _pendingRequests = new Dictionary<int, List<ParameterNumber>>();
        /// <summary>
        /// Unit cache, null until LookupUnit first runs and set back to null by ClearContent so it
        /// is rebuilt for a new database entry.
        /// </summary>
        private Dictionary<long, IUnit> _units;
        private DatabaseDevice _databaseDevice;
        private DatabaseLanguage _language;
        /// <summary>
        /// Default-language text table that Text falls back to when the current language has no
        /// text for an id.
        /// </summary>
        private DatabaseLanguage _fallbackLanguage;
        private ConfigurationState _configurationState;
        private IModel _model;
        private IMode _mode;
        private IRegion _region;
        private IEnum _languageEnum;
        /// <summary>
        /// When null, Version reports the classifier's own version.
        /// </summary>
        private IVersion _version;
        private IValueProvider _valueProvider;
        private IValueMonitor _monitor;
        private string _displayName;
        private bool _isModifiedByUser;
        /// <summary>
        /// Counter behind NextRequestId; only ever incremented under _lock.
        /// </summary>
        private int _nextRequestId;
        private bool _disposed;

        /// <summary>
        /// A new device is a parent with a fresh instance id and no content; menus, slots and
        /// properties appear only once DatabaseDevice is set.
        /// </summary>
        internal Device()
        {
            InstanceGuid = Guid.NewGuid();
            BoundListDictionary = new Dictionary<int, IProperty>();
            DeviceRelationship = Relationship.Parent;
        }

        #region Events

        public event ConfigurationStateChanged ConfigurationStateChanged;

        public event OnlineStateChanged OnlineStateChanged;

        public event EventHandler DestinationPropertyChanged;

        /// <summary>
        /// The public event forwards to the internal one, so outside and inside subscribers share
        /// one invocation list, raised by CompleteRequests.
        /// </summary>
        public event RequestValuesEvent RequestValuesComplete
        {
            add { RequestValuesCompleteEvent += value; }
            remove { RequestValuesCompleteEvent -= value; }
        }

        internal event RequestValuesEvent RequestValuesCompleteEvent;

        /// <summary>
        /// Raised when model, mode, region or language change, so conditional texts re-read.
        /// </summary>
        internal event EventHandler ConfigurationPropertyChanged;

        /// <summary>
        /// Raised when values that plug-in variables (minimum, maximum) rest on may have changed.
        /// </summary>
        internal event EventHandler VariablePropertyChanged;

        /// <summary>
        /// Raised when the unit texts change (after a language change).
        /// </summary>
        internal event EventHandler UnitPropertyChanged;

        #endregion

        #region Internal state

        public override Guid TypeGuid => DeviceTypeGuid;

        /// <summary>
        /// The database entry of the device. Setting it builds the menus, slots and properties of
        /// the device and picks the default model, mode, region and version.
        /// </summary>
        internal DatabaseDevice DatabaseDevice
        {
            get => _databaseDevice;
            // Every assignment rebuilds, even of the same entry; assigning null leaves the device
            // empty because BuildContent clears before it checks for null.
            set
            {
                _databaseDevice = value;
                BuildContent();
            }
        }

        /// <summary>
        /// An option's link to the drive it is fitted in; Default uses it to avoid defaulting that
        /// drive again through the option's slots.
        /// </summary>
        internal Device ParentDrive { get; set; }

        internal Relationship DeviceRelationship { get; set; }

        /// <summary>
        /// SlotChangeComplete puts this back to None once a slot change ends.
        /// </summary>
        internal ControlState State { get; set; }

        /// <summary>
        /// Maps GetKey(menu, parameter) of a bound parameter to the mnemonic list property bound to
        /// it; filled in CreateProperty and emptied by ClearContent.
        /// </summary>
        internal IDictionary<int, IProperty> BoundListDictionary { get; }

        /// <summary>
        /// How many power modules the drive has (a plug-in reads it); model ratings scale with it.
        /// </summary>
        internal int NumberOfPowerModules => GetPluginProperty(KnownPluginProperties.NumberOfPowerModules) is int modules && modules > 0 ? modules : 1;

        internal bool IsFileValueProvider => _valueProvider is IFileValueProvider;

        internal bool IsCommsValueProvider => _valueProvider is ICommsValueProvider;

        internal IFileValueProvider FileValueProvider => _valueProvider as IFileValueProvider;

        /// <summary>
        /// Needs both a provider and its State to be true; a provider that reports a failed state
        /// counts as not OK.
        /// </summary>
        internal bool ValueProviderOk => _valueProvider != null && _valueProvider.State;

        /// <summary>
        /// True when the value provider reports the family and product of this device (or when it
        /// cannot tell, for a parameter file).
        /// </summary>
        internal bool Identified
        {
            // Without an OK provider or a classifier the device is never identified. A parameter
            // file that carries no classifier is taken as matching; one that does must equal this
            // device's classifier ignoring version. An OK comms provider always counts as
            // identified here.
            get
            {
                if (!ValueProviderOk || Classifier == null)
                {
                    return false;
                }

                if (_valueProvider is IFileValueProvider file)
                {
                    return file.Classifier == null || file.Classifier.EqualsIgnoreVersion(Classifier);
                }

                return true;
            }
        }

        internal int NextRequestId
        {
            // Each read increments, so the first read returns 1 and every later read a new number;
            // the lock stops two threads from getting the same id.
            get
            {
                lock (_lock)
                {
                    return ++_nextRequestId;
                }
            }
        }

        /// <summary>
        /// The menus that an option adds to the drive it is fitted in (menus mapped to slot 1 of
        /// the option's own database).
        /// </summary>
        internal IEnumerable<IMenu> OverlayMenus => _menus.Values.OfType<MenuBase>().Where(m => m.SlotNumber > 0).Cast<IMenu>().ToList();

        /// <summary>
        /// The text table of the current language: id and text.
        /// </summary>
        internal IEnumerable<KeyValuePair<int, string>> GetLanguage => (IEnumerable<KeyValuePair<int, string>>)_language ?? Enumerable.Empty<KeyValuePair<int, string>>();

        #endregion

        #region IDeviceConfiguration

        /// <summary>
        /// Null until a database entry with a classifier is set; many members below then return
        /// empty, null or Unknown.
        /// </summary>
        public IClassifier Classifier => _databaseDevice?.Classifier;

        public DeviceType Type => Classifier?.DeviceType ?? DeviceType.Unknown;

        public IVersion Version
        {
            // Setting null makes the getter fall back to the classifier's version again. The
            // setter raises only PropertyChanged, not the configuration events that Model, Mode
            // and Region raise.
            get => _version ?? Classifier?.Version;
            set
            {
                _version = value;
                OnPropertyChanged();
            }
        }

        public IModel Model
        {
            get => _model;
            // SetConfiguration ignores null and equal values, so a model can never be cleared
            // through this setter.
            set => SetConfiguration(ref _model, value, nameof(Model));
        }

        public IMode Mode
        {
            get => _mode;
            set => SetConfiguration(ref _mode, value, nameof(Mode));
        }

        public IRegion Region
        {
            get => _region;
            set => SetConfiguration(ref _region, value, nameof(Region));
        }

        /// <summary>
        /// The language of the texts; changing it reloads the text table (falling back to the
        /// default language for texts it does not have).
        /// </summary>
        public IEnum Language
        {
            get => _languageEnum;
            set
            {
                // Null is ignored, so a language once set cannot be cleared; an equal value
                // changes nothing and raises no events.
                if (value == null || Equals(_languageEnum, value))
                {
                    return;
                }

                _languageEnum = value;
                // Texts are reloaded before the events are raised, so handlers that re-read texts
                // already see the new language.
                LoadLanguage();
                OnPropertyChanged();
                ConfigurationPropertyChanged?.Invoke(this, EventArgs.Empty);
                UnitPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ConfigurationState ConfigurationState
        {
            get => _configurationState;
            internal set
            {
                // Events fire only on a real change, so setting the current state again is silent.
                if (_configurationState == value)
                {
                    return;
                }

                _configurationState = value;
                OnPropertyChanged();
                ConfigurationStateChanged?.Invoke(value);
            }
        }

        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope = DefaultScope.Drive)
        {
            // The mode is matched by numeric value among the database modes; a null mode gives a
            // null value that matches nothing, so the call returns false and nothing changes.
            var newMode = Modes.FirstOrDefault(m => m.Value == mode?.Value);
            if (newMode == null)
            {
                return false;
            }

            // After the mode is set the parameters are defaulted for the given region, or the
            // current one when region is null; the result is whatever Default returns.
            Mode = newMode;
            return Default(region ?? Region, scope);
        }

        public string GetDiagnosticsIdentifier()
        {
            // A plug-in identifier wins; a plug-in that returns a non-string yields null rather
            // than the product name.
            if (DeviceSupportProvider.PluginProvider.MethodExists(KnownPluginMethods.GetDiagnosticsIdentifier, this))
            {
                return DeviceSupportProvider.PluginProvider.Method(KnownPluginMethods.GetDiagnosticsIdentifier, this) as string;
            }

            return Classifier?.Product?.Name;
        }

        #endregion

        #region IDevice

        public string DisplayName
        {
            // A drive loaded from its parameter file takes the name the file holds until it is renamed.
            get => !string.IsNullOrEmpty(_displayName) ? _displayName
                : !string.IsNullOrEmpty(FileValueProvider?.DisplayName) ? FileValueProvider.DisplayName : Classifier?.Product?.Name ?? string.Empty;
            // Only a differing value is stored and raised; the plug-in is skipped while no
            // classifier is known.
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    // A drive that holds its own name (the GT8 drives) is given it through its plug-in.
                    if (Classifier != null)
                    {
                        DeviceSupportProvider.PluginProvider.SetProperty(KnownPluginProperties.DisplayName, this, value, null, null);
                    }

                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each of these reads the named device property and returns empty when it is missing or is
        /// not a file property.
        /// </summary>
        public string Image => (Property("Image") as IFileProperty)?.Value ?? string.Empty;

        public string Help => (Property("Help") as IFileProperty)?.Value ?? string.Empty;

        public string MetaData => (Property("Metadata") as IFileProperty)?.Value ?? string.Empty;

        public string ParameterReferenceGuide => (Property("ParameterReferenceGuide") as IFileProperty)?.Value ?? string.Empty;

        /// <summary>
        /// The plug-in value is used only when it is a ulong; otherwise the open file's serial
        /// number, else 0.
        /// </summary>
        public ulong SerialNumber => GetPluginProperty(KnownPluginProperties.SerialNumber) is ulong serial ? serial : FileValueProvider?.SerialNumber ?? 0;

        public int SlotNumber { get; internal set; }

        /// <summary>
        /// A plug-in value counts only when it is an int; otherwise the classifier's firmware
        /// version, else 0.
        /// </summary>
        public int FirmwareVersion => GetPluginProperty(KnownPluginProperties.FirmwareVersion) is int firmware ? firmware : Classifier?.FirmwareVersion ?? 0;

        public object Owner { get; set; }

        public IEnumerable<IEnum> Languages
        {
            get
            {
                // Built anew on every read from the languages the device support offers.
                var languages = new List<IEnum>();
                foreach (var culture in DeviceSupportProvider.AvailableLanguages)
                {
                    languages.Add(DatabaseEnum.GetEnum(culture.LCID, culture.EnglishName));
                }

                // A current language not among those offered is put first, so the language in use
                // is always in the list.
                if (_languageEnum != null && languages.All(l => l.Value != _languageEnum.Value))
                {
                    languages.Insert(0, _languageEnum);
                }

                return languages;
            }
        }

        /// <summary>
        /// Each read reloads the database values and creates new model objects, so two reads give
        /// different instances; empty when the classifier version cannot be loaded.
        /// </summary>
        public IEnumerable<IModel> Models => LoadValues(DatabaseDevice.LoadModels).Select(m => (IModel)new Model(m, this)).ToList();

        /// <summary>
        /// Mode and region names come from Caption, so they follow the current language at the time
        /// of the read.
        /// </summary>
        public IEnumerable<IMode> Modes => LoadValues(DatabaseDevice.LoadModes).Select(m => (IMode)new FenveZa.Devices.Implementation.Mode(Caption(m), m.Value)).ToList();

        public IEnumerable<IRegion> Regions => LoadValues(DatabaseDevice.LoadRegions).Select(r => (IRegion)new FenveZa.Devices.Implementation.Region(Caption(r), r.Value)).ToList();

        /// <summary>
        /// Every database version of this classifier, empty without a classifier.
        /// </summary>
        public IEnumerable<IVersion> Versions => Classifier == null ? Enumerable.Empty<IVersion>() : Database.GetVersions(Classifier).Select(v => v.Version).ToList();

        public IValueProvider ValueProvider => _valueProvider;

        /// <summary>
        /// A parameter file is always offline; only an OK comms provider is online.
        /// </summary>
        public OnlineState OnlineState => IsCommsValueProvider && ValueProviderOk ? OnlineState.Online : OnlineState.Offline;

        public bool IsOnline => OnlineState == OnlineState.Online;

        public bool IsModifiedByUser
        {
            get => _isModifiedByUser;
            internal set
            {
                // Only a real change is stored and raised.
                if (_isModifiedByUser != value)
                {
                    _isModifiedByUser = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Clears the flag in every menu and in an open parameter file as well as on the device
        /// itself.
        /// </summary>
        public void ResetModifiedByUser()
        {
            foreach (var menu in _menus.Values)
            {
                menu.ResetModifiedByUser();
            }

            FileValueProvider?.ResetModifiedByUser();
            IsModifiedByUser = false;
        }

        /// <summary>
        /// Values are read from and written to the provider from now on; a plug-in may prepare the
        /// provider. A parameter file takes the device to offline configuration, a comms link to Configured.
        /// </summary>
        public void OpenValueProvider(IValueProvider valueProvider)
        {
            // The old state is taken before the swap so RaiseOnlineStateChanged can tell whether
            // the device went online or offline.
            var oldOnlineState = OnlineState;
            // Handlers and the monitor are removed from the old provider first; otherwise its
            // values would keep reaching this device after the swap.
            HookCommsValues(false);
            _valueProvider = valueProvider;
            // Hooking the new provider also creates its monitor and re-adds every parameter that
            // still has monitoring users.
            HookCommsValues(true);
            // The plug-in prepares the provider only after hooking, and only when there is a
            // provider.
            if (_valueProvider != null && DeviceSupportProvider.PluginProvider.MethodExists(KnownPluginMethods.ValueProviderInitialisation, this))
            {
                DeviceSupportProvider.PluginProvider.Method(KnownPluginMethods.ValueProviderInitialisation, this, _valueProvider);
            }

            // A file takes ModelMode or Configured to DriveConfiguringOffline. A comms link takes
            // ModelMode or DriveConfiguringOffline to Configured only when the device is
            // identified; an unidentified link leaves the state as it was.
            if (IsFileValueProvider && (ConfigurationState == ConfigurationState.ModelMode || ConfigurationState == ConfigurationState.Configured))
            {
                ConfigurationState = ConfigurationState.DriveConfiguringOffline;
            }
            else if (IsCommsValueProvider && Identified && (ConfigurationState == ConfigurationState.ModelMode || ConfigurationState == ConfigurationState.DriveConfiguringOffline))
            {
                // An identified device running on a comms link.
                ConfigurationState = ConfigurationState.Configured;
            }

            RaiseOnlineStateChanged(oldOnlineState);
            OnPropertyChanged(nameof(ValueProvider));
        }

        public void CloseValueProvider()
        {
            // This device is detached first, then every slot device is closed the same way, which
            // recurses through their own slots.
            DetachValueProvider();
            foreach (var slot in _slots.Values)
            {
                slot.Device?.CloseValueProvider();
            }
        }

        public void DetachValueProvider()
        {
            // Unlike CloseValueProvider this touches only this device; slot devices keep their
            // providers.
            var oldOnlineState = OnlineState;
            HookCommsValues(false);
            _valueProvider = null;
            // Both provider-backed states fall back to ModelMode; any other state is left alone.
            if (ConfigurationState == ConfigurationState.DriveConfiguringOffline || ConfigurationState == ConfigurationState.Configured)
            {
                ConfigurationState = ConfigurationState.ModelMode;
            }

            RaiseOnlineStateChanged(oldOnlineState);
            OnPropertyChanged(nameof(ValueProvider));
        }

        /// <summary>
        /// Writes the value of every writeable parameter to the value provider (a plug-in may do
        /// the saving instead). False when there is no provider or a write failed.
        /// </summary>
        public bool SaveToValueProvider(bool write = true)
        {
            // Without a provider nothing is saved and the result is false, even when a plug-in
            // could save.
            if (_valueProvider == null)
            {
                return false;
            }

            // A plug-in's Save receives the write flag and decides alone; anything but a true bool
            // counts as failure.
            if (DeviceSupportProvider.PluginProvider.MethodExists(KnownPluginMethods.Save, this))
            {
                return DeviceSupportProvider.PluginProvider.Method(KnownPluginMethods.Save, this, write) is bool saved && saved;
            }

            // With write false and no plug-in there is nothing else to do, so the call succeeds
            // without touching the provider.
            if (!write)
            {
                return true;
            }

            // Writeable parameters across all menus, keyed by number; a repeated number keeps the
            // last value met.
            var values = new Dictionary<ParameterNumber, PValue>();
            foreach (var parameter in Parameters.Where(p => p.Writeable))
            {
                values[new ParameterNumber(parameter)] = parameter.Value;
            }

            return SetValues(values).AllOk;
        }

        /// <summary>
        /// Sets the parameters to their defaults for the region (a plug-in may do it instead).
        /// </summary>
        public bool Default(IEnum region, DefaultScope scope = DefaultScope.Drive)
        {
            // A plug-in's Default replaces all of the behaviour below, including the region change
            // and the slot recursion.
            if (DeviceSupportProvider.PluginProvider.MethodExists(KnownPluginMethods.Default, this))
            {
                return DeviceSupportProvider.PluginProvider.Method(KnownPluginMethods.Default, this, region, scope) is bool done && done;
            }

            // The region is matched by value; when nothing matches, the current region stays and
            // the parameters are still defaulted.
            var newRegion = Regions.FirstOrDefault(r => r.Value == region?.Value);
            if (newRegion != null)
            {
                Region = newRegion;
            }

            foreach (var menu in _menus.Values.OfType<MenuBase>())
            {
                menu.DefaultCurrentValues();
            }

            // With the Drive scope only this device is defaulted; any wider scope recurses into
            // each fitted slot device with the same region and scope.
            if (scope != DefaultScope.Drive)
            {
                // An option's slot holds its parent drive, which is not defaulted again from here.
                foreach (var slot in _slots.Values.Where(s => s.Device != null && s.Device != ParentDrive))
                {
                    slot.Device.Default(region, scope);
                }
            }

            return true;
        }

        public bool Reset()
        {
            // A plug-in reset wins; otherwise the reset needs a provider with comms operations,
            // and any other provider, or none, gives false.
            if (DeviceSupportProvider.PluginProvider.MethodExists(KnownPluginMethods.Reset, this))
            {
                return DeviceSupportProvider.PluginProvider.Method(KnownPluginMethods.Reset, this) is bool done && done;
            }

            // Otherwise the drive is reset over its link, as the plug-ins' own resets do (the GT8 defaults reset through it).
            return (ValueProvider as FenveZa.Connection.ICommsOperationsProvider)?.Operations?.Reset(FenveZa.Connection.ResetType.Drive) == true;
        }

        public bool ResetOptions()
        {
            // The &= keeps resetting the remaining slots after one fails; with no fitted slots the
            // result is true.
            var result = true;
            foreach (var slot in _slots.Values.Where(s => s.Device != null))
            {
                result &= slot.Device.Reset();
            }

            return result;
        }

        /// <summary>
        /// Stops every monitoring request the user made on this device.
        /// </summary>
        public void ClearMonitoring(object user)
        {
            // The user is keyed by its hash code, and a null user by 0, matching the int ids in
            // the monitoring sets.
            var userKey = user?.GetHashCode() ?? 0;
            lock (_monitoring)
            {
                foreach (var users in _monitoring.Values)
                {
                    // Removes the user from every parameter's set; the emptied sets stay in the
                    // dictionary.
                    users.Remove(userKey);
                }
            }
        }

        public void UpdateCustomMenus(IFileValueProvider valueProvider)
        {
            // Nothing changes and nothing is raised without a parameter file.
            if (valueProvider == null)
            {
                return;
            }

            foreach (var fileMenu in valueProvider.Menus)
            {
                // Only menu numbers the device already has and whose menu is customisable are
                // replaced; file menus with other numbers are ignored.
                if (_menus.TryGetValue(fileMenu.Number, out var existingMenu) && existingMenu.IsCustomisable)
                {
                    var oldMenu = existingMenu as IDisposable;
                    // The custom menu is built from the existing menu before that menu is
                    // disposed, so it can still read it.
                    _menus[fileMenu.Number] = new CustomMenu(this, fileMenu, existingMenu);
                    oldMenu?.Dispose();
                }
            }

            OnPropertyChanged(nameof(Menus));
        }

        #endregion

        #region IMenuAccessor

        /// <summary>
        /// Snapshot of menu numbers in ascending order.
        /// </summary>
        public IEnumerable<int> MenuNumbers => _menus.Keys.OrderBy(n => n).ToList();

        public IEnumerable<string> MenuNames => Menus.Select(m => m.Name).ToList();

        /// <summary>
        /// Snapshot sorted by menu number; later changes to the menus do not alter a list already
        /// returned.
        /// </summary>
        public IEnumerable<IMenu> Menus => _menus.OrderBy(m => m.Key).Select(m => m.Value).ToList();

        public IMenu this[int menuNumber] => Menu(menuNumber);

        public IMenu this[string menuName] => Menu(menuName);

        public IMenu Menu(int menuNumber)
        {
            return _menus.TryGetValue(menuNumber, out var menu) ? menu : null;
        }

        public IMenu Menu(string menuName)
        {
            // Names compare ignoring case; with several matches the first in dictionary order
            // wins.
            return _menus.Values.FirstOrDefault(m => string.Equals(m.Name, menuName, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region IDeviceParameterAccessor

        public IParameter this[int menuNumber, int parameterNumber] => Parameter(menuNumber, parameterNumber);

        /// <summary>
        /// Flattened in ascending menu order; a new list on each read.
        /// </summary>
        public IEnumerable<IParameter> Parameters => Menus.SelectMany(m => m.Parameters).ToList();

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            return Menu(menuNumber)?.Parameter(parameterNumber);
        }

        /// <summary>
        /// A parameter by its name in any menu.
        /// </summary>
        public IParameter Parameter(string parameterName)
        {
            // Menus are tried in ascending number, so a name present in several menus resolves to
            // the lowest-numbered one; null when no menu has it.
            foreach (var menu in Menus)
            {
                if (menu.ParameterNames.Contains(parameterName))
                {
                    return menu.Parameter(parameterName);
                }
            }

            return null;
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            // Each menu's matches are appended to one list; empty without a classifier.
            var list = new List<IParameter>();
            if (Classifier != null)
            {
                foreach (var menu in Menus)
                {
                    Database.SearchParameters(Classifier, this, menu, searchString, ref list);
                }
            }

            return list;
        }

        internal IEnumerable<IParameter> ParameterSearch(IMenu menu, string searchString)
        {
            var list = new List<IParameter>();
            if (Classifier != null)
            {
                Database.SearchParameters(Classifier, this, menu, searchString, ref list);
            }

            return list;
        }

        #endregion

        #region IParameterBlockValues

        /// <summary>
        /// Each value goes through SetValue; statuses stay in input order, and the overall status
        /// is the first failure met. For Ok, FailNotWritable, FailRead the overall status is
        /// FailNotWritable.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            var statuses = new List<ValueStatus>();
            var overall = ValueStatus.Ok;
            foreach (var item in parametersAndValues)
            {
                // Without a provider SetValue returns Ok, so the parameters below are updated
                // locally only.
                var status = SetValue(item.Key.MenuNumber, item.Key.Number, item.Value, item.Key.Writeable);
                if (status == ValueStatus.Ok)
                {
                    (item.Key as ParameterBase)?.SetValueNoWrite(item.Value);
                }
                else if (overall == ValueStatus.Ok)
                {
                    // A successful value is also stored on the parameter without a second write to
                    // the provider.
                    overall = status;
                }

                statuses.Add(status);
            }

            return new ValueStatusList(overall, statuses);
        }

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            // Reads each parameter's Value, which itself goes through the provider when one is
            // open.
            return parameters.Select(p => p.Value).ToList();
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            return RequestValues(parameters.Select(p => new ParameterNumber(p)).ToList());
        }

        #endregion

        #region ISlotAccessor and IPropertyAccessor

        public IEnumerable<ISlot> Slots => _slots.OrderBy(s => s.Key).Select(s => s.Value).ToList();

        public ISlot Slot(int slotNumber)
        {
            return _slots.TryGetValue(slotNumber, out var slot) ? slot : null;
        }

        /// <summary>
        /// Live view of the property dictionary rather than a snapshot.
        /// </summary>
        public IEnumerable<IProperty> Properties => _properties.Values;

        public IProperty Property(string name)
        {
            // A null name returns null instead of throwing from the dictionary lookup.
            if (name != null && _properties.TryGetValue(name, out var property))
            {
                return property;
            }

            return null;
        }

        #endregion

        #region Value provider access (menus, parameters and properties)

        internal PValue GetValue(int menuNumber, int parameterNumber, PValue value, bool readable)
        {
            // Without a provider the value passed in, the parameter's own, is the answer.
            if (_valueProvider == null)
            {
                return value;
            }

            // The passed-in value itself is marked not readable and returned, so the caller's
            // object changes.
            if (!readable)
            {
                value.Status = ValueStatus.FailNotReadable;
                return value;
            }

            return _valueProvider.GetValue(menuNumber, parameterNumber);
        }

        internal ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value, bool writeable)
        {
            // Without a provider a write succeeds at once and changes nothing outside the device.
            if (_valueProvider == null)
            {
                return ValueStatus.Ok;
            }

            if (!writeable)
            {
                return ValueStatus.FailNotWritable;
            }

            // On success VariablePropertyChanged is raised, because plug-in minimum and maximum
            // limits may rest on the value just written.
            var status = _valueProvider.SetValue(menuNumber, parameterNumber, value);
            if (PValue.IsValueStatusOk(status))
            {
                VariablePropertyChanged?.Invoke(this, EventArgs.Empty);
            }

            return status;
        }

        internal ValueStatus RequestValue(int menuNumber, int parameterNumber, bool readable)
        {
            // Without a provider a request succeeds at once; a provider refusing the request gives
            // FailRead.
            if (_valueProvider == null)
            {
                return ValueStatus.Ok;
            }

            if (!readable)
            {
                return ValueStatus.FailNotReadable;
            }

            return _valueProvider.RequestValue(menuNumber, parameterNumber) ? ValueStatus.Ok : ValueStatus.FailRead;
        }

        internal ValueList GetValues(List<ParameterNumber> numbers)
        {
            if (_valueProvider == null)
            {
                // Without a provider the parameters' current values are used; a missing parameter
                // gets a 0 value marked FailDoesNotExist.
                var values = numbers.Select(n => Parameter(n.Menu, n.Parameter)?.Value ?? new PValue(0) { Status = ValueStatus.FailDoesNotExist }).ToList();
                // Any value without an OK status, even of an existing parameter, makes the overall
                // status FailDoesNotExist.
                var list = new ValueList(values.All(v => v.StatusOk) ? ValueStatus.Ok : ValueStatus.FailDoesNotExist, values.Count);
                list.AddRange(values);
                return list;
            }

            return _valueProvider.GetValues(numbers);
        }

        internal ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> numbersAndValues)
        {
            if (_valueProvider == null)
            {
                // Without a provider every entry reports Ok, one status per entry in dictionary
                // order.
                return new ValueStatusList(ValueStatus.Ok, numbersAndValues.Select(_ => ValueStatus.Ok).ToList());
            }

            return _valueProvider.SetValues(numbersAndValues);
        }

        /// <summary>
        /// Records the parameters of a value request; RequestValuesComplete is raised when the
        /// provider has answered them.
        /// </summary>
        internal bool PushValuesRequest(int id, List<ParameterNumber> numbers)
        {
            lock (_pendingRequests)
            {
                // Numbers for an id accumulate, with repeats kept; the call always returns true.
                if (!_pendingRequests.TryGetValue(id, out var pending))
                {
                    pending = new List<ParameterNumber>();
                    _pendingRequests.Add(id, pending);
                }

                pending.AddRange(numbers);
            }

            return true;
        }

        internal bool RequestValues(List<ParameterNumber> numbers)
        {
            // True without a provider; otherwise the provider's answer to the request.
            var result = _valueProvider == null || _valueProvider.RequestValues(numbers);
            if (_valueProvider == null || !result)
            {
                // With no provider, or a refused request, no answer will arrive, so completion is
                // raised at once; otherwise OnParameterValuesReturn raises it.
                CompleteRequests();
            }

            return result;
        }

        internal void SetMonitoring(int user, bool monitoringOn, int menuNumber, int parameterNumber)
        {
            // The same string key as in _monitoring and IsMonitored.
            var key = GetKey(menuNumber, parameterNumber).ToString(CultureInfo.InvariantCulture);
            lock (_monitoring)
            {
                if (!_monitoring.TryGetValue(key, out var users))
                {
                    users = new HashSet<int>();
                    _monitoring.Add(key, users);
                }

                if (monitoringOn)
                {
                    // HashSet.Add is false for a user already present, so a repeat request adds
                    // nothing; only the first user starts the monitor for this parameter.
                    if (users.Add(user) && users.Count == 1)
                    {
                        AddToMonitor(menuNumber, parameterNumber);
                    }
                }
                else if (users.Remove(user) && users.Count == 0)
                {
                    _monitor?.RemoveMonitor(menuNumber, parameterNumber);
                }
            }
        }

        /// <summary>
        /// On a comms link, the values the provider returns for requests and those its monitor reads of the monitored
        /// parameters go to their parameters (a request's answer completes the pending requests).
        /// </summary>
        private void HookCommsValues(bool hook)
        {
            // Only comms providers return values or monitor, so file providers are neither hooked
            // nor unhooked.
            if (!(_valueProvider is ICommsValueProvider comms))
            {
                return;
            }

            if (!hook)
            {
                // Removing the handlers and disposing the monitor stops values from a provider
                // that is being replaced.
                comms.ParameterValueReturn -= OnParameterValueReturn;
                comms.ParameterValuesReturn -= OnParameterValuesReturn;
                if (_monitor != null)
                {
                    _monitor.ParameterValueReturn -= OnParameterValueReturn;
                    _monitor.Dispose();
                    _monitor = null;
                }

                return;
            }

            comms.ParameterValueReturn += OnParameterValueReturn;
            comms.ParameterValuesReturn += OnParameterValuesReturn;
            // The provider may give no monitor; monitoring requests are then only recorded until a
            // later hook creates one.
            _monitor = comms.GetMonitor(this);
            if (_monitor != null)
            {
                _monitor.ParameterValueReturn += OnParameterValueReturn;
                _monitor.Start();
                lock (_monitoring)
                {
                    // Keys are parsed back into numbers and split again: "327683" gives menu
                    // 327683 >> 16 = 5 and parameter 327683 & 0xFFFF = 3.
                    foreach (var key in _monitoring.Where(m => m.Value.Count > 0).Select(m => int.Parse(m.Key, CultureInfo.InvariantCulture)))
                    {
                        AddToMonitor(key >> 16, key & 0xFFFF);
                    }
                }
            }
        }

        private void AddToMonitor(int menuNumber, int parameterNumber)
        {
            // The parameter's requested update rate goes to the monitor, or 0 when the parameter
            // is not found.
            _monitor?.AddMonitor(menuNumber, parameterNumber, Parameter(menuNumber, parameterNumber)?.RequestedUpdateRate ?? 0);
        }

        /// <summary>
        /// SetValueNoWrite stores the value the provider sent without writing it back; values for
        /// unknown parameters are dropped.
        /// </summary>
        private void OnParameterValueReturn(int menuNumber, int parameterNumber, PValue value)
        {
            (Parameter(menuNumber, parameterNumber) as ParameterBase)?.SetValueNoWrite(value);
        }

        /// <summary>
        /// Every returned value is applied first, then all pending requests complete together.
        /// </summary>
        private void OnParameterValuesReturn(IDictionary<ParameterNumber, PValue> results)
        {
            foreach (var result in results)
            {
                OnParameterValueReturn(result.Key.Menu, result.Key.Parameter, result.Value);
            }

            CompleteRequests();
        }

        internal bool IsMonitored(int menuNumber, int parameterNumber)
        {
            lock (_monitoring)
            {
                // True only when at least one user monitors the parameter; an emptied entry counts
                // as not monitored.
                return _monitoring.TryGetValue(GetKey(menuNumber, parameterNumber).ToString(CultureInfo.InvariantCulture), out var users) && users.Count > 0;
            }
        }

        /// <summary>
        /// True when the parameter was monitored before its value provider changed, so its
        /// monitoring has to be set up again.
        /// </summary>
        internal bool ReattachMonitoring(int menuNumber, int parameterNumber)
        {
            return IsMonitored(menuNumber, parameterNumber);
        }

        internal IValueProvider GetSlotValueProvider(int slotNumber)
        {
            // Null without a provider.
            return _valueProvider?.GetSlotValueProvider(slotNumber);
        }

        internal int GetKey(int menuNumber, int parameterNumber)
        {
            // Menu in the upper 16 bits, parameter in the lower 16: menu 5, parameter 3 gives
            // 327683. The parameter is masked, so 65536 + 3 would collide with 3; the menu is not.
            return (menuNumber << 16) | (parameterNumber & 0xFFFF);
        }

        #endregion

        #region Database lookups (texts, units, mnemonics, groups, conditions)

        /// <summary>
        /// The text with the id in the device language, else in the default language, else empty.
        /// </summary>
        internal string Text(int textId)
        {
            // Either table may be null before a language is loaded; then only the other is tried.
            if (_language != null && _language.TryGetValue(textId, out var text))
            {
                return text;
            }

            if (_fallbackLanguage != null && _fallbackLanguage.TryGetValue(textId, out text))
            {
                return text;
            }

            return string.Empty;
        }

        /// <summary>
        /// The address under which the device support data serves the file: help pages as
        /// prg://, images as image://, other files as resource://.
        /// </summary>
        internal string FullPath(string value, int lcid, FilePropertyType fileType)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            // A value already parsing as an absolute URI with a scheme longer than one character
            // is returned unchanged.
            if (Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme.Length > 1)
            {
                return value;
            }

            string schema;
            switch (fileType)
            {
                case FilePropertyType.Help:
                    schema = DeviceSupportProvider.PrgSchema;
                    break;
                case FilePropertyType.Image:
                    schema = DeviceSupportProvider.ImageSchema;
                    break;
                default:
                    schema = DeviceSupportProvider.ResourceSchema;
                    break;
            }

            // Backslashes become slashes: a help file "help\index.htm" becomes the PrgSchema
            // followed by "://help/index.htm".
            return schema + "://" + value.Replace('\\', '/');
        }

        internal IUnit LookupUnit(int unitId, bool create)
        {
            // The first call builds the cache of all device units; later calls only look up, and
            // an empty cache results without a classifier or units.
            if (_units == null)
            {
                _units = new Dictionary<long, IUnit>();
                var units = Classifier == null ? null : Database.GetDeviceUnits(Classifier);
                foreach (var unit in units ?? Enumerable.Empty<DatabaseValueProperties>())
                {
                    _units[(int)unit.Value] = new Unit(unit, this);
                }
            }

            // An unknown unit id gives null.
            return _units.TryGetValue(unitId, out var result) ? result : null;
        }

        internal IMnemonics Mnemonics(string name)
        {
            if (string.IsNullOrEmpty(name) || Classifier == null)
            {
                return null;
            }

            // Caches null results too, so a name missing from the database is looked up only once;
            // the lock covers lookup and insert together.
            lock (_mnemonics)
            {
                if (!_mnemonics.TryGetValue(name, out var mnemonics))
                {
                    var databaseMnemonics = Database.GetDeviceMnemonic(Classifier, name);
                    mnemonics = databaseMnemonics == null ? null : new Mnemonics(databaseMnemonics, this);
                    _mnemonics.Add(name, mnemonics);
                }

                return mnemonics;
            }
        }

        internal IGroup Group(string name)
        {
            if (string.IsNullOrEmpty(name) || Classifier == null)
            {
                return null;
            }

            // Same caching as Mnemonics: missing groups are cached as null and the lock keeps
            // lookup and insert together.
            lock (_groups)
            {
                if (!_groups.TryGetValue(name, out var group))
                {
                    var databaseGroup = Database.GetDeviceGroup(Classifier, name);
                    group = databaseGroup == null ? null : new Group(databaseGroup, this);
                    _groups.Add(name, group);
                }

                return group;
            }
        }

        /// <summary>
        /// A variable limit (Minimum or Maximum) that a plug-in works out for the device; the value
        /// given is kept when no plug-in knows the variable.
        /// </summary>
        internal decimal LookupVariables(string propertyName, string variableName, decimal value)
        {
            // For an unknown variable the database value passes through; with a known variable,
            // "Minimum" and "Maximum" ask the plug-in, and any other property keeps the value.
            if (!DeviceSupportProvider.PluginProvider.VariableExists(variableName, this))
            {
                return value;
            }

            switch (propertyName)
            {
                case "Minimum":
                    return DeviceSupportProvider.PluginProvider.Minimum(variableName, this);
                case "Maximum":
                    return DeviceSupportProvider.PluginProvider.Maximum(variableName, this);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Whether a parameter flagged as a destination in the database is one on this device (a
        /// plug-in may decide); true when no plug-in does.
        /// </summary>
        internal bool LookupDestination(ParameterBase parameter)
        {
            // Anything but a true bool from the plug-in counts as not a destination.
            if (DeviceSupportProvider.PluginProvider.MethodExists(KnownPluginMethods.Destination, this))
            {
                return DeviceSupportProvider.PluginProvider.Method(KnownPluginMethods.Destination, this, parameter) is bool destination && destination;
            }

            return true;
        }

        /// <summary>
        /// The expression of the first condition that holds for the device configuration; nested
        /// conditions are tried inside a condition that holds. A condition compares a
        /// configuration item (Model, Mode, Region, Language, Version, Family, Product, Slot or a
        /// device property) with its Name: by value when Name is a number, else by name (case
        /// ignored). Op is "=" (or empty) or "!=".
        /// </summary>
        internal DatabaseExpression EvaluateConditions(List<DatabaseCondition> conditions)
        {
            // Null conditions give null, as does a list in which no condition holds or none that
            // holds has an expression.
            if (conditions == null)
            {
                return null;
            }

            foreach (var condition in conditions)
            {
                if (!ConditionHolds(condition))
                {
                    continue;
                }

                // When the nested conditions give nothing, the condition's own expression is used;
                // when it has none, the next sibling is tried.
                if (condition.Conditions.Count > 0)
                {
                    var nested = EvaluateConditions(condition.Conditions);
                    if (nested != null)
                    {
                        return nested;
                    }
                }

                if (condition.Expression != null)
                {
                    return condition.Expression;
                }
            }

            return null;
        }

        private bool ConditionHolds(DatabaseCondition condition)
        {
            // Value and name of the item the condition names; both are null for unknown items.
            var (value, name) = ConfigurationItem(condition.Property);
            bool equal;
            // An integer Name is compared with the item's value: Name "2" against Model value 2
            // holds, and a null value never equals a number. Otherwise names compare ignoring
            // case.
            if (long.TryParse(condition.Name, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
            {
                equal = value == number;
            }
            else
            {
                equal = string.Equals(name, condition.Name, StringComparison.OrdinalIgnoreCase);
            }

            // Besides "!=", "<>" and "NotEqual" invert the result; every other operation, empty
            // included, means equal.
            switch (condition.Operation)
            {
                case "!=":
                case "<>":
                case "NotEqual":
                    return !equal;
                default:
                    return equal;
            }
        }

        private (long? value, string name) ConfigurationItem(string item)
        {
            switch (item)
            {
                case "Model":
                    return (Model?.Value, Model?.Name);
                case "Mode":
                    return (Mode?.Value, Mode?.Name);
                case "Region":
                    return (Region?.Value, Region?.Name);
                case "Language":
                    return (Language?.Value, Language?.Name);
                case "Version":
                    return (Version?.Value, Version?.Name);
                case "Family":
                    return (Classifier?.Family?.Value, Classifier?.Family?.Name);
                case "Product":
                    return (Classifier?.Product?.Value, Classifier?.Product?.Name);
                case "Slot":
                    // The slot number is both value and name, so either form of Name matches it.
                    return (SlotNumber, SlotNumber.ToString(CultureInfo.InvariantCulture));
                default:
                    var property = Property(item);
                    switch (property)
                    {
                        case IConstantValueProperty constant:
                            // The constant's decimal is cast to long, dropping any fraction, so
                            // 2.7 compares as 2.
                            return ((long)constant.Value.AsDecimal, constant.Value.ToString());
                        case IStringProperty text:
                            // A string property gives a value only when its text parses as a long;
                            // its text is always the name.
                            return (long.TryParse(text.Value, out var n) ? n : null, text.Value);
                        default:
                            return (null, null);
                    }
            }
        }

        #endregion

        #region IDevicePluginSupport

        public IDictionary<long, IUnit> UnitsDictionary
        {
            // Looking up unit 0 forces the cache to be built; the dictionary returned is the cache
            // itself, not a copy.
            get
            {
                LookupUnit(0, false);
                return _units;
            }
        }

        public IModel GetModel(long value)
        {
            // A new model object each call; null without a classifier or a model with that value.
            var model = Classifier == null ? null : Database.GetDeviceModel(Classifier, value);
            return model == null ? null : new Model(model, this);
        }

        public void RaiseConfigurationStateChanged(ConfigurationState state)
        {
            // Goes through the setter, so nothing is raised when the state does not change.
            ConfigurationState = state;
        }

        /// <summary>
        /// Rebuilds the menus from the menu map, whose conditions may select other menus now.
        /// </summary>
        public void UpdateMenuMappings()
        {
            // Menus are rebuilt from the database, so existing menu objects are disposed and
            // replaced.
            BuildMenus();
            OnPropertyChanged(nameof(Menus));
        }

        public void RaiseConfigurationEvent()
        {
            ConfigurationPropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseLanguageEvent()
        {
            // Texts are reloaded before listeners are told, so they read the new language.
            LoadLanguage();
            ConfigurationPropertyChanged?.Invoke(this, EventArgs.Empty);
            UnitPropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseDestinationEvent(object sender, EventArgs e)
        {
            DestinationPropertyChanged?.Invoke(sender, e);
        }

        public void RaiseUnitEvent(object sender, EventArgs e)
        {
            UnitPropertyChanged?.Invoke(sender, e);
        }

        public void RaiseVariableEvent(object sender, EventArgs e)
        {
            VariablePropertyChanged?.Invoke(sender, e);
        }

        #endregion

        #region Slots

        internal void InvalidateMenuIdentifiers()
        {
            // Only menus built by this device are affected; other menu implementations are
            // skipped.
            foreach (var menu in _menus.Values.OfType<MenuBase>())
            {
                menu.InvalidateIdentifiers();
            }
        }

        /// <summary>
        /// Ends a slot change: change handling resumes and listeners re-read the slots and menus.
        /// </summary>
        internal void SlotChangeComplete()
        {
            // State is cleared before listeners are told, so the slots and menus they re-read are
            // no longer mid-change.
            State = ControlState.None;
            OnPropertyChanged(nameof(Slots));
            OnPropertyChanged(nameof(Menus));
        }

        #endregion

        #region Building

        /// <summary>
        /// Builds the device from its database entry: properties, slots and menus, then the default
        /// model, mode and region (the first of each) and the language.
        /// </summary>
        private void BuildContent()
        {
            ClearContent();
            if (_databaseDevice == null)
            {
                return;
            }

            // Properties with a name already present are skipped, so the first database entry for
            // a name wins.
            foreach (var databaseProperty in _databaseDevice.Properties)
            {
                var property = CreateProperty(databaseProperty);
                if (property != null && !_properties.ContainsKey(property.Name))
                {
                    _properties.Add(property.Name, property);
                }
            }

            foreach (var databaseSlot in Database.GetDeviceSlots(Classifier) ?? Enumerable.Empty<DatabaseSlot>())
            {
                var slot = new Slot(databaseSlot, this);
                _slots[slot.Number] = slot;
                AddChild(slot);
            }

            // The device starts in the language the device support is set to, not the one of the
            // previous entry.
            _languageEnum = DatabaseEnum.GetEnum(DeviceSupportProvider.LanguageLCID, CultureInfo.GetCultureInfo(DeviceSupportProvider.LanguageLCID).EnglishName);
            // Texts load before models, modes and regions because their captions are looked up in
            // the text table.
            LoadLanguage();
            // The fields are set directly, so no property or configuration events fire while
            // building.
            _model = Models.FirstOrDefault();
            _mode = Modes.FirstOrDefault();
            _region = Regions.FirstOrDefault();
            // Menus come last because map entries with conditions read the model, mode, region,
            // language and slot just set.
            BuildMenus();
        }

        /// <summary>
        /// One menu per menu map entry of the device (slot 0) and per entry the device lays over
        /// the drive it is fitted in (slot above 0); the menu named by the entry's conditions, or by
        /// its id, must be in the database.
        /// </summary>
        private void BuildMenus()
        {
            // Old menus are disposed before the dictionary is cleared, so no menu survives a
            // rebuild.
            foreach (var menu in _menus.Values.OfType<IDisposable>())
            {
                menu.Dispose();
            }

            _menus.Clear();
            foreach (var mapping in Database.GetDeviceMenuMappings(Classifier) ?? Enumerable.Empty<DatabaseMenuNumber>())
            {
                // With conditions, the expression of the first condition that holds names the
                // menu; without any, the entry's id does.
                var menuName = mapping.Conditions.Count > 0 ? EvaluateConditions(mapping.Conditions)?.Value : mapping.Id;
                // An entry that names no menu, or whose number already has a menu, is skipped, so
                // the first entry for a number wins.
                if (string.IsNullOrEmpty(menuName) || _menus.ContainsKey(mapping.Number))
                {
                    continue;
                }

                // A name missing from the database is logged at debug level and the entry is
                // skipped.
                var databaseMenu = Database.GetMenu(Classifier, menuName);
                if (databaseMenu == null)
                {
                    Log.Debug($"Menu {menuName} of menu map entry {mapping.Number} not in the database of {Classifier}");
                    continue;
                }

                _menus.Add(mapping.Number, new Menu(this, databaseMenu, mapping));
            }
        }

        private IProperty CreateProperty(DatabaseProperty databaseProperty)
        {
            switch (databaseProperty.Type)
            {
                case PropertyType.String:
                    return StringProperty.GetProperty(databaseProperty);
                case PropertyType.TranslatableString:
                    var text = TranslatableStringProperty.GetProperty(databaseProperty, this);
                    // Conditional texts and files subscribe to ConfigurationPropertyChanged so
                    // they re-read when model, mode, region or language change.
                    if (databaseProperty.Conditions.Count > 0)
                    {
                        ConfigurationPropertyChanged += text.RaisePropertyChanged;
                    }

                    return text;
                case PropertyType.File:
                    var file = FileProperty.GetProperty(databaseProperty, this);
                    if (databaseProperty.Conditions.Count > 0)
                    {
                        ConfigurationPropertyChanged += file.RaisePropertyChanged;
                    }

                    return file;
                case PropertyType.MnemonicList:
                    var list = new ListProperty(databaseProperty, this);
                    // A bound list is registered under the key of the parameter it is bound to; a
                    // later binding to the same parameter replaces the earlier.
                    if (databaseProperty.Binding != null)
                    {
                        BoundListDictionary[GetKey(databaseProperty.Binding.Menu, databaseProperty.Binding.Parameter)] = list;
                    }

                    return list;
                case PropertyType.Object:
                    // Object properties return null and so are never added to the device.
                    return null;
                default:
                    return ConstantValueProperty.GetProperty(databaseProperty, this, null);
            }
        }

        private void ClearContent()
        {
            // Menus and slots are disposed before the dictionaries are cleared, and slots are also
            // removed as children.
            foreach (var menu in _menus.Values.OfType<IDisposable>())
            {
                menu.Dispose();
            }

            foreach (var slot in _slots.Values)
            {
                RemoveChild(slot as IDataObject);
                (slot as IDisposable)?.Dispose();
            }

            _menus.Clear();
            _slots.Clear();
            _properties.Clear();
            _groups.Clear();
            _mnemonics.Clear();
            BoundListDictionary.Clear();
            // Units are set back to null rather than cleared, so LookupUnit rebuilds them for the
            // new entry.
            _units = null;
        }

        private void LoadLanguage()
        {
            // Without a classifier or a language the previous text tables stay as they were.
            if (Classifier == null || _languageEnum == null)
            {
                return;
            }

            _language = Database.GetLanguageText(Classifier, (int)_languageEnum.Value);
            _fallbackLanguage = Database.GetFallbackLanguage(Classifier);
        }

        private IEnumerable<DatabaseValueProperties> LoadValues(Func<System.Xml.Linq.XElement, IDictionary<long, DatabaseValueProperties>> load)
        {
            // Values load only when the classifier version is a database version; otherwise, or
            // when the classifier is null, the result is empty.
            if (Classifier?.Version is not DatabaseVersion version)
            {
                return Enumerable.Empty<DatabaseValueProperties>();
            }

            try
            {
                return load(Database.GetXdbFromFileCache(version)).Values;
            }
            catch (DeviceServicesException ex)
            {
                // A database error is logged as a warning and gives an empty list; other
                // exceptions pass to the caller.
                Log.Warn(ex.Message);
                return Enumerable.Empty<DatabaseValueProperties>();
            }
        }

        /// <summary>
        /// The Caption text of a mode or region entry, else its Name property, else its value.
        /// </summary>
        private string Caption(DatabaseValueProperties item)
        {
            // The first fitting property in order wins. A Caption of translatable type with a
            // numeric text id is looked up in the language; any other Caption, or a Name, is
            // returned as written. With neither, value 2 gives "2".
            foreach (var property in item.Properties)
            {
                if (property.Name == "Caption" && property.Type == PropertyType.TranslatableString && int.TryParse(property.Value, out var textId))
                {
                    return Text(textId);
                }

                if (property.Name == "Caption" || property.Name == "Name")
                {
                    return property.Value;
                }
            }

            return item.Value.ToString(CultureInfo.InvariantCulture);
        }

        private void SetConfiguration<T>(ref T field, T value, string propertyName) where T : class, IEnum
        {
            // Null and equal values are ignored, so nothing is raised for them.
            if (value == null || Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
            ConfigurationPropertyChanged?.Invoke(this, EventArgs.Empty);
            // VariablePropertyChanged follows because plug-in limits may depend on the
            // configuration.
            VariablePropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        private object GetPluginProperty(string name)
        {
            // Null without a classifier or when no plug-in offers the property; callers then use
            // their own fallbacks.
            return Classifier != null && DeviceSupportProvider.PluginProvider.PropertyExists(name, this)
                ? DeviceSupportProvider.PluginProvider.GetProperty(name, this)
                : null;
        }

        private void RaiseOnlineStateChanged(OnlineState oldState)
        {
            // Events fire only when the state really changed between before and after.
            if (OnlineState != oldState)
            {
                OnlineStateChanged?.Invoke(this, OnlineState);
                OnPropertyChanged(nameof(OnlineState));
                OnPropertyChanged(nameof(IsOnline));
            }
        }

        private void CompleteRequests()
        {
            // Every pending request is cleared, not only the one answered.
            lock (_pendingRequests)
            {
                _pendingRequests.Clear();
            }

            // The event is raised after the lock is released.
            RequestValuesCompleteEvent?.Invoke();
        }

        #endregion

        public void Dispose()
        {
            // A second call does nothing.
            if (_disposed)
            {
                return;
            }

            // Content is cleared and the provider reference dropped; the provider is not closed
            // here.
            _disposed = true;
            ClearContent();
            _valueProvider = null;
        }

        public override string ToString()
        {
            // Same rule as DisplayName, so it is never null.
            return DisplayName;
        }

        /// <summary>IDevice.GenerateFile: the keypad string data of this device (and its scope).</summary>
        public void GenerateFile(GeneratedFileType fileType, DeviceScope scope, string path)
        {
            // Only the string database type produces a file; other types do nothing.
            if (fileType == GeneratedFileType.StringDatabase)
            {
                new GenerateKeypadFile().Generate(this, scope, path);
            }
        }
    }
}
