using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FenveZa.Common.Devices;
using FenveZa.DatabaseServices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;
using NLog;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A drive or option device of the database: its properties, slots, units and menus come from
    /// the database service for its classifier, its parameter values from the value provider
    /// opened on it (a drive connection or a parameter file).
    /// </summary>
    public partial class Device : IDevice
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The most parameters read or written in one request to the value provider.
        /// </summary>
        internal const int CommsBufferSize = 20;

        /// <summary>
        /// How many texts are fetched from the service in one call.
        /// </summary>
        private const int TextPageSize = 1000;

        /// <summary>
        /// How a device stands to the device in its slot: on its own (or a drive), or an option
        /// plugged into a drive.
        /// </summary>
        public enum Relationship
        {
            Parent,
            Child
        }

        /// <summary>
        /// What the device is doing: nothing special, or changing the option in a slot.
        /// </summary>
        public enum ControlState
        {
            Idle,
            SlotChange
        }

        private readonly object _objectLock = new object();
        private readonly DatabaseCache _cache;
        private readonly Classifier _classifier;
        private readonly IDictionary<string, IProperty> _properties = new Dictionary<string, IProperty>();
        private readonly List<ISlot> _slots = new List<ISlot>();
        private readonly List<IMenu> _menus = new List<IMenu>();
        private readonly IDictionary<int, Menu> _databaseMenus = new Dictionary<int, Menu>();
        private readonly IDictionary<string, IGroup> _groups = new Dictionary<string, IGroup>();
        private readonly IDictionary<string, IMnemonics> _mnemonics = new Dictionary<string, IMnemonics>();
        private readonly IDictionary<long, IModel> _models = new Dictionary<long, IModel>();
        private readonly IDictionary<int, HashSet<int>> _monitored = new Dictionary<int, HashSet<int>>();
        private readonly IDictionary<int, HashSet<int>> _pendingRequests = new Dictionary<int, HashSet<int>>();
        private IDictionary<int, string> _texts;
        private string _databaseDirectory;
        private string _displayName;
        private IModel _model;
        private IMode _mode;
        private IRegion _region;
        private IEnum _language;
        private List<IMode> _modes;
        private List<IRegion> _regions;
        private IValueMonitor _monitor;
        private int _requestId;

        internal Device(DatabaseCache cache, Classifier classifier, PluginsManager pluginsManager)
        {
            _cache = cache;
            _classifier = classifier;
            PluginsManager = pluginsManager;
            ConfigurationState = ConfigurationState.Offline;
            DeviceRelationship = Relationship.Parent;
            State = ControlState.Idle;
            UnitsDictionary = new Dictionary<long, Unit>();
            BoundListDictionary = new Dictionary<int, IProperty>();

            var databaseDevice = Database.GetDevice(ClientId, classifier);
            foreach (var item in databaseDevice.Properties)
            {
                AddProperty(item);
            }
            _language = Languages.FirstOrDefault(l => l.Value == CultureInfo.CurrentUICulture.LCID)
                        ?? Languages.FirstOrDefault()
                        ?? new Parameters.Values.Enum(CultureInfo.CurrentUICulture.LCID);

            foreach (var unit in Database.GetDeviceUnits(ClientId, classifier) ?? Enumerable.Empty<ValueProperties>())
            {
                UnitsDictionary[unit.Value] = new Unit(unit, this);
            }
            foreach (var slot in Database.GetDeviceSlots(ClientId, classifier) ?? Enumerable.Empty<DatabaseServices.Slot>())
            {
                _slots.Add(new Slot(cache, slot, this));
            }
            LoadMenus();
        }

        #region Database

        private IDatabase Database
        {
            get { return _cache.Database; }
        }

        private string ClientId
        {
            get { return _cache.ClientId; }
        }

        private void AddProperty(DatabaseServices.Property item)
        {
            IProperty property;
            switch ((PropertyType)item.Type)
            {
                case PropertyType.String:
                    property = new StringProperty(item);
                    break;
                case PropertyType.TranslatableString:
                    property = new TranslatableStringProperty(item, this);
                    break;
                case PropertyType.File:
                    property = new FileProperty(item, this);
                    break;
                case PropertyType.MnemonicList:
                    property = new ListProperty(item, this);
                    if (item.Binding != null)
                    {
                        BoundListDictionary[GetKey(item.Binding.Menu, item.Binding.Parameter)] = property;
                    }
                    break;
                case PropertyType.Boolean:
                case PropertyType.Integer:
                case PropertyType.UnsignedInteger:
                case PropertyType.Decimal:
                case PropertyType.FloatingPoint:
                    property = new ConstantValueProperty(item, this, null);
                    break;
                default:
                    // Other types carry nothing the client device reads.
                    return;
            }
            _properties[property.Name] = property;
            property.PropertyChanged += RaisePropertyChanged;
        }

        /// <summary>
        /// Builds a menu for each entry of the device's menu mapping. A mapping's conditions pick
        /// the database menu for the configuration; without them the menu is "Menu" and the
        /// mapped number.
        /// </summary>
        private void LoadMenus()
        {
            foreach (var mapping in Database.GetDeviceMenuMappings(ClientId, _classifier) ?? Enumerable.Empty<MenuNumber>())
            {
                var expression = EvaluateConditions(mapping.Conditions);
                var name = expression != null ? expression.Value : "Menu" + mapping.Number;
                var databaseMenu = Database.GetMenu(ClientId, _classifier, name);
                if (databaseMenu == null)
                {
                    Log.Warn("Menu " + name + " missing from the database for " + _classifier.DeviceName);
                    continue;
                }
                var menu = new Menu(this, mapping, databaseMenu);
                _databaseMenus[menu.Number] = menu;
                _menus.Add(menu);
            }
        }

        internal DatabaseServices.Parameter GetDatabaseParameter(string menuName, string parameterName)
        {
            return Database.GetParameter(ClientId, _classifier, menuName, parameterName);
        }

        /// <summary>
        /// The text of a translatable string in the device's language; empty for an unknown id.
        /// </summary>
        internal string Text(int id)
        {
            lock (_objectLock)
            {
                if (_texts == null)
                {
                    _texts = new Dictionary<int, string>();
                    for (int index = 0; ; index += TextPageSize)
                    {
                        var page = (Database.GetLanguageText(ClientId, _classifier, (int)Language.Value, index, TextPageSize) ?? Enumerable.Empty<Text>()).ToList();
                        foreach (var text in page)
                        {
                            _texts[text.Id] = text.String;
                        }
                        if (page.Count < TextPageSize)
                        {
                            break;
                        }
                    }
                }
                string value;
                return _texts.TryGetValue(id, out value) ? value : string.Empty;
            }
        }

        /// <summary>
        /// A file of the database as a full path; empty stays empty.
        /// </summary>
        internal string FullPath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath))
            {
                return relativePath ?? string.Empty;
            }
            if (_databaseDirectory == null)
            {
                _databaseDirectory = Database.DatabaseDirectory(ClientId) ?? string.Empty;
            }
            return Path.Combine(_databaseDirectory, relativePath.Replace(".\\", ""));
        }

        internal IMnemonics Mnemonics(string name)
        {
            IMnemonics mnemonics;
            if (!_mnemonics.TryGetValue(name, out mnemonics))
            {
                var databaseMnemonics = Database.GetDeviceMnemonic(ClientId, _classifier, name);
                mnemonics = databaseMnemonics == null ? null : new Mnemonics(databaseMnemonics, this);
                _mnemonics[name] = mnemonics;
            }
            return mnemonics;
        }

        /// <summary>
        /// The named group; null when the database has none.
        /// </summary>
        internal IGroup Group(string name)
        {
            IGroup group;
            if (!_groups.TryGetValue(name, out group))
            {
                var databaseGroup = Database.GetDeviceGroup(ClientId, _classifier, name);
                group = databaseGroup == null ? null : new Group(databaseGroup, this);
                _groups[name] = group;
            }
            return group;
        }

        /// <summary>
        /// The model with the given product code.
        /// </summary>
        public IModel GetModel(long id)
        {
            IModel model;
            if (!_models.TryGetValue(id, out model))
            {
                model = new Model(Database.GetDeviceModel(ClientId, _classifier, id), this);
                _models[id] = model;
            }
            return model;
        }

        /// <summary>
        /// The units of the device by their value.
        /// </summary>
        internal IDictionary<long, Unit> UnitsDictionary { get; private set; }

        /// <summary>
        /// The unit of the given value; null when the device has none. With convert set, the
        /// UnitConversion plug-in first brings a general unit to the one in use.
        /// </summary>
        internal IUnit LookupUnit(int unitId, bool convert)
        {
            if (convert && PluginsManager != null && PluginsManager.MethodExists("UnitConversion"))
            {
                PluginsManager.Method("UnitConversion", this, unitId, null);
            }
            Unit unit;
            return UnitsDictionary.TryGetValue(unitId, out unit) ? unit : null;
        }

        /// <summary>
        /// The limit (Minimum or Maximum, by the property's name) of a variable that a plug-in
        /// works out; 0 without the plug-in.
        /// </summary>
        internal decimal LookupVariables(string propertyName, string variableName)
        {
            var variable = PluginsManager == null ? null : PluginsManager.Variable(variableName);
            if (variable == null)
            {
                return 0;
            }
            return propertyName == "Maximum" ? variable.Maximum(this) : variable.Minimum(this);
        }

        /// <summary>
        /// Whether a parameter flagged as a destination is one now; the Destination plug-in decides,
        /// and without it the flag stands.
        /// </summary>
        internal bool LookupDestination(ParameterBase parameter)
        {
            if (PluginsManager != null && PluginsManager.MethodExists("Destination"))
            {
                var result = PluginsManager.Method("Destination", this, parameter, null);
                return !(result is bool) || (bool)result;
            }
            return true;
        }

        internal PluginsManager PluginsManager { get; private set; }

        internal int NumberOfPowerModules
        {
            get
            {
                var property = Property("NumberOfPowerModules") as IConstantValueProperty;
                return property == null || property.Value.AsInt < 1 ? 1 : property.Value.AsInt;
            }
        }

        #endregion

        #region Conditions

        /// <summary>
        /// The expression of the first condition that holds for the device's configuration; nested
        /// conditions are tried before the condition's own expression. Null when none holds.
        /// </summary>
        internal Expression EvaluateConditions(IEnumerable<Condition> conditions)
        {
            if (conditions == null)
            {
                return null;
            }
            foreach (var condition in conditions)
            {
                if (ConditionHolds(condition))
                {
                    var expression = EvaluateConditions(condition.Conditions) ?? condition.Expression;
                    if (expression != null)
                    {
                        return expression;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A condition compares a configuration setting or device property with a name; the
        /// operation "!=" (or "Ne") holds when they differ, any other when they match.
        /// </summary>
        private bool ConditionHolds(Condition condition)
        {
            var current = ConfigurationValue(condition.Property);
            bool equal = string.Equals(current, condition.Name, StringComparison.OrdinalIgnoreCase);
            switch (condition.Operation)
            {
                case "!=":
                case "Ne":
                    return !equal;
                default:
                    return equal;
            }
        }

        private string ConfigurationValue(string name)
        {
            switch (name)
            {
                case "Mode":
                    return Mode == null ? null : Mode.Name;
                case "Region":
                    return Region == null ? null : Region.Name;
                case "Model":
                    return Model == null ? null : Model.Name;
                case "Language":
                    return Language == null ? null : Language.Name;
                case "Version":
                    return Version == null ? null : Version.Name;
            }
            var property = Property(name);
            if (property is IListProperty)
            {
                var value = ((IListProperty)property).Value;
                return value == null ? null : value.Name;
            }
            if (property is IStringProperty)
            {
                return ((IStringProperty)property).Value;
            }
            if (property is IConstantValueProperty)
            {
                return ((IConstantValueProperty)property).Value.ToString(CultureInfo.InvariantCulture);
            }
            return null;
        }

        #endregion

        #region Events

        private event PropertyChangedEventHandler PropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { lock (_objectLock) { PropertyChangedEvent += value; } }
            remove { lock (_objectLock) { PropertyChangedEvent -= value; } }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChangedEvent;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = PropertyChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised when a setting that conditions depend on changes (mode, region, model, language).
        /// </summary>
        internal event EventHandler ConfigurationPropertyChanged;

        /// <summary>
        /// Raised when the variables that plug-ins work out may have changed.
        /// </summary>
        internal event EventHandler VariablePropertyChanged;

        /// <summary>
        /// Raised when the texts of general units may have changed.
        /// </summary>
        internal event EventHandler UnitPropertyChanged;

        public event EventHandler DestinationPropertyChanged;

        public event OnlineStateChanged OnlineStateChanged;

        public event ConfigurationStateChanged ConfigurationStateChanged;

        internal event RequestValuesEvent RequestValuesCompleteEvent;

        public event RequestValuesEvent RequestValuesComplete
        {
            add { lock (_objectLock) { RequestValuesCompleteEvent += value; } }
            remove { lock (_objectLock) { RequestValuesCompleteEvent -= value; } }
        }

        private static void Raise(EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        private void SetConfigurationState(ConfigurationState state)
        {
            ConfigurationState = state;
            var handler = ConfigurationStateChanged;
            if (handler != null)
            {
                handler(state);
            }
        }

        #endregion

        #region Configuration

        public IClassifier Classifier
        {
            get { return _classifier; }
        }

        public DeviceType Type
        {
            get { return _classifier.DeviceType; }
        }

        /// <summary>
        /// The version belongs to the classifier the device was built for.
        /// </summary>
        public IVersion Version
        {
            get { return _classifier.Version; }
            set { throw new NotSupportedException("The version of a database device is fixed by its classifier"); }
        }

        public IModel Model
        {
            get { return _model ?? (_model = Models.FirstOrDefault()); }
            set
            {
                _model = value;
                Raise(ConfigurationPropertyChanged, this);
                Raise(VariablePropertyChanged, this);
                RaisePropertyChanged("Model");
            }
        }

        public IMode Mode
        {
            get { return _mode ?? (_mode = Modes.FirstOrDefault()); }
            set
            {
                _mode = value;
                Raise(ConfigurationPropertyChanged, this);
                RaisePropertyChanged("Mode");
            }
        }

        public IRegion Region
        {
            get { return _region ?? (_region = Regions.FirstOrDefault()); }
            set
            {
                _region = value;
                Raise(ConfigurationPropertyChanged, this);
                RaisePropertyChanged("Region");
            }
        }

        /// <summary>
        /// The language of the device's texts; setting it fetches the texts again.
        /// </summary>
        public IEnum Language
        {
            get { return _language; }
            set
            {
                lock (_objectLock)
                {
                    _language = value;
                    _texts = null;
                }
                Raise(ConfigurationPropertyChanged, this);
                Raise(UnitPropertyChanged, this);
                RaisePropertyChanged("Language");
            }
        }

        public ConfigurationState ConfigurationState { get; private set; }

        internal ControlState State { get; set; }

        internal Relationship DeviceRelationship { get; set; }

        /// <summary>
        /// The drive an option is plugged into.
        /// </summary>
        internal IDevice ParentDrive { get; set; }

        public int SlotNumber { get; internal set; }

        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope = DefaultScope.Drive)
        {
            var newMode = Modes.FirstOrDefault(m => m.Value == mode.Value);
            if (newMode == null)
            {
                return false;
            }
            Mode = newMode;
            return Default(region, scope);
        }

        public string GetDiagnosticsIdentifier()
        {
            if (PluginsManager != null && PluginsManager.MethodExists("GetDiagnosticsIdentifier"))
            {
                return Convert.ToString(PluginsManager.Method("GetDiagnosticsIdentifier", this, null, null));
            }
            return _classifier.DeviceName;
        }

        private IEnumerable<IEnum> ListItems(string name)
        {
            var property = Property(name) as IListProperty;
            return property == null ? Enumerable.Empty<IEnum>() : property.List;
        }

        public IEnumerable<IEnum> Languages
        {
            get { return ListItems("Language"); }
        }

        public IEnumerable<IModel> Models
        {
            get { return ListItems("Model").Select(m => GetModel(m.Value)).ToList(); }
        }

        public IEnumerable<IMode> Modes
        {
            get
            {
                return _modes ?? (_modes = ListItems("Mode").Select(m =>
                {
                    var texts = TextsOf(Database.GetDeviceMode(ClientId, _classifier, m.Value));
                    return (IMode)new FenveZa.Devices.Implementation.Mode(m.Name, m.Value) { Caption = TextOf(texts, "Caption"), ToolTip = TextOf(texts, "ToolTip"), Help = TextOf(texts, "Help") };
                }).ToList());
            }
        }

        public IEnumerable<IRegion> Regions
        {
            get
            {
                return _regions ?? (_regions = ListItems("Region").Select(r =>
                {
                    var texts = TextsOf(Database.GetDeviceRegion(ClientId, _classifier, r.Value));
                    return (IRegion)new FenveZa.Devices.Implementation.Region(r.Name, r.Value) { Caption = TextOf(texts, "Caption"), ToolTip = TextOf(texts, "ToolTip"), Help = TextOf(texts, "Help") };
                }).ToList());
            }
        }

        private IDictionary<string, IProperty> TextsOf(ValueProperties valueProperties)
        {
            return valueProperties == null
                ? new Dictionary<string, IProperty>()
                : Mnemonic.TextProperties(valueProperties.Properties, this);
        }

        private static string TextOf(IDictionary<string, IProperty> texts, string name)
        {
            IProperty property;
            if (!texts.TryGetValue(name, out property))
            {
                return string.Empty;
            }
            return property is IFileProperty ? ((IFileProperty)property).Value : ((IStringProperty)property).Value;
        }

        public IEnumerable<IVersion> Versions
        {
            get { return Database.GetVersions(ClientId, _classifier).Select(v => v.Version).ToList(); }
        }

        #endregion

        #region Device

        public string DisplayName
        {
            get { return _displayName ?? _classifier.DeviceName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public string Image
        {
            get { return _classifier.Image; }
        }

        private string FileValue(string name)
        {
            var property = Property(name) as IFileProperty;
            return property == null ? string.Empty : property.Value;
        }

        public string Help
        {
            get { return FileValue("Help"); }
        }

        public string MetaData
        {
            get { return FileValue("MetaData"); }
        }

        public string ParameterReferenceGuide
        {
            get { return FileValue("ParameterReferenceGuide"); }
        }

        public ulong SerialNumber
        {
            get { return FileValueProvider == null ? 0 : FileValueProvider.SerialNumber; }
        }

        public int FirmwareVersion
        {
            get { return _classifier.FirmwareVersion; }
        }

        public object Owner { get; set; }

        public bool IsModifiedByUser { get; internal set; }

        public void ResetModifiedByUser()
        {
            foreach (var menu in _menus)
            {
                menu.ResetModifiedByUser();
            }
            IsModifiedByUser = false;
        }

        public IEnumerable<IProperty> Properties
        {
            get { return _properties.Values; }
        }

        public IProperty Property(string name)
        {
            IProperty property;
            return _properties.TryGetValue(name, out property) ? property : null;
        }

        public IEnumerable<ISlot> Slots
        {
            get { return _slots; }
        }

        public ISlot Slot(int slotNumber)
        {
            return _slots.FirstOrDefault(s => s.Number == slotNumber);
        }

        /// <summary>
        /// Ends a slot change started by assigning a slot's device.
        /// </summary>
        internal void SlotChangeComplete()
        {
            State = ControlState.Idle;
            RaisePropertyChanged("Slots");
        }

        public bool Default(IEnum region, DefaultScope scope = DefaultScope.Drive)
        {
            if (region != null)
            {
                var newRegion = Regions.FirstOrDefault(r => r.Value == region.Value);
                if (newRegion != null)
                {
                    Region = newRegion;
                }
            }
            if (PluginsManager != null && PluginsManager.MethodExists("Default"))
            {
                return PluginsManager.Method("Default", this, region, scope) as bool? ?? false;
            }
            foreach (var menu in _menus.OfType<MenuBase>())
            {
                menu.DefaultCurrentValues();
            }
            return true;
        }

        public bool Reset()
        {
            if (PluginsManager != null && PluginsManager.MethodExists("Reset"))
            {
                return PluginsManager.Method("Reset", this, null, null) as bool? ?? false;
            }
            return false;
        }

        public bool ResetOptions()
        {
            bool result = true;
            foreach (var slot in _slots.Where(s => s.Device != null && s.Device.Type == DeviceType.Option))
            {
                result &= slot.Device.Reset();
            }
            return result;
        }

        /// <summary>
        /// Saving goes through the device's Save plug-in; without it there is nothing to save.
        /// </summary>
        public bool SaveToValueProvider(bool write = true)
        {
            if (PluginsManager != null && PluginsManager.MethodExists("Save"))
            {
                return PluginsManager.Method("Save", this, write, null) as bool? ?? false;
            }
            return false;
        }

        public void Dispose()
        {
            CloseValueProvider();
            foreach (var menu in _menus.Concat(_databaseMenus.Values).Distinct().OfType<IDisposable>())
            {
                menu.Dispose();
            }
            foreach (var slot in _slots.OfType<Slot>())
            {
                slot.Dispose();
            }
        }

        #endregion

        #region Menus

        public IEnumerable<IMenu> Menus
        {
            get { return _menus; }
        }

        /// <summary>
        /// The menus of an option that stand in the slot menus of the drive it is plugged into.
        /// </summary>
        internal IEnumerable<IMenu> OverlayMenus
        {
            get { return _menus.Where(m => m.SlotNumber != 0); }
        }

        public IEnumerable<int> MenuNumbers
        {
            get { return _menus.Select(m => m.Number); }
        }

        public IEnumerable<string> MenuNames
        {
            get { return _menus.Select(m => m.Name); }
        }

        public IMenu this[int menuNumber]
        {
            get { return Menu(menuNumber); }
        }

        public IMenu this[string menuName]
        {
            get { return Menu(menuName); }
        }

        public IMenu Menu(int menuNumber)
        {
            return _menus.FirstOrDefault(m => m.Number == menuNumber);
        }

        public IMenu Menu(string menuName)
        {
            return _menus.FirstOrDefault(m => m.Name == menuName);
        }

        internal void InvalidateMenuIdentifiers()
        {
            foreach (var menu in _menus.OfType<MenuBase>())
            {
                menu.InvalidateIdentifiers();
            }
        }

        /// <summary>
        /// Puts a custom menu of the parameter file in place of each customisable menu the file
        /// holds with parameters; a customisable menu the file does not hold goes back to the
        /// database menu.
        /// </summary>
        public void UpdateCustomMenus(IFileValueProvider valueProvider)
        {
            bool changed = false;
            for (int i = 0; i < _menus.Count; i++)
            {
                Menu databaseMenu;
                if (!_databaseMenus.TryGetValue(_menus[i].Number, out databaseMenu) || !databaseMenu.IsCustomisable)
                {
                    continue;
                }
                var fileMenu = valueProvider == null ? null : valueProvider.Menu(databaseMenu.Number);
                IMenu menu = fileMenu != null && fileMenu.Parameters.Any()
                    ? new CustomMenu(this, fileMenu, databaseMenu)
                    : databaseMenu;
                if (_menus[i] is CustomMenu)
                {
                    ((CustomMenu)_menus[i]).Dispose();
                }
                if (menu != _menus[i])
                {
                    _menus[i] = menu;
                    changed = true;
                }
            }
            if (changed)
            {
                RaisePropertyChanged("Menus");
            }
        }

        #endregion

        #region Parameters

        public IParameter this[int menuNumber, int parameterNumber]
        {
            get { return Parameter(menuNumber, parameterNumber); }
        }

        public IEnumerable<IParameter> Parameters
        {
            get { return _menus.SelectMany(m => m.Parameters).ToList(); }
        }

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            var menu = Menu(menuNumber);
            return menu == null ? null : menu.Parameter(parameterNumber);
        }

        public IParameter Parameter(string parameterName)
        {
            var menu = _menus.FirstOrDefault(m => m.ParameterNames.Contains(parameterName));
            return menu == null ? null : menu.Parameter(parameterName);
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            return _menus.SelectMany(m => m.ParameterSearch(searchString)).ToList();
        }

        /// <summary>
        /// The parameters of a menu that the database finds for the search text, in the device's
        /// language.
        /// </summary>
        internal IEnumerable<IParameter> ParameterSearch(MenuBase menu, string searchString)
        {
            var references = Database.ParameterSearch(ClientId, _classifier, menu.Name, searchString, (int)Language.Value)
                             ?? Enumerable.Empty<ParameterReference>();
            return references.Select(r => menu.Parameter(r.ParameterName)).Where(p => p != null).ToList();
        }

        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            var statuses = new List<ValueStatus>();
            var overall = ValueStatus.Ok;
            foreach (var group in parametersAndValues.GroupBy(pair => pair.Key.ParentMenu as MenuBase))
            {
                if (group.Key == null)
                {
                    overall = ValueStatus.NotAccessible;
                    continue;
                }
                var result = group.Key.SetValues(group.ToDictionary(pair => pair.Key, pair => pair.Value));
                if (!result.AllOk && overall == ValueStatus.Ok)
                {
                    overall = result.OverallStatus;
                }
                statuses.AddRange(result);
            }
            return new ValueStatusList(overall, statuses);
        }

        /// <summary>
        /// Values come menu by menu, in the order each menu's parameters are given.
        /// </summary>
        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            return parameters.GroupBy(p => p.ParentMenu as MenuBase).Where(g => g.Key != null)
                .SelectMany(g => g.Key.GetValues(g)).ToList();
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            bool result = false;
            foreach (var group in parameters.GroupBy(p => p.ParentMenu as MenuBase).Where(g => g.Key != null))
            {
                result |= group.Key.RequestValues(group);
            }
            return result;
        }

        /// <summary>
        /// The key of a menu and parameter in the device's lookups.
        /// </summary>
        internal int GetKey(int menuNumber, int parameterNumber)
        {
            return (menuNumber << 16) | (parameterNumber & 0xFFFF);
        }

        /// <summary>
        /// The device settings bound to a parameter, by the parameter's key.
        /// </summary>
        internal IDictionary<int, IProperty> BoundListDictionary { get; private set; }

        #endregion

        #region Value provider

        public IValueProvider ValueProvider { get; private set; }

        internal bool ValueProviderOk
        {
            get { return ValueProvider != null && ValueProvider.State; }
        }

        internal bool IsCommsValueProvider
        {
            get { return ValueProvider is ICommsValueProvider; }
        }

        internal bool IsFileValueProvider
        {
            get { return ValueProvider is IFileValueProvider; }
        }

        internal IFileValueProvider FileValueProvider
        {
            get { return ValueProvider as IFileValueProvider; }
        }

        /// <summary>
        /// True when the opened value provider was found to hold this device.
        /// </summary>
        internal bool Identified { get; private set; }

        public OnlineState OnlineState
        {
            get { return IsCommsValueProvider && ValueProviderOk ? OnlineState.Online : OnlineState.Offline; }
        }

        public bool IsOnline
        {
            get { return OnlineState == OnlineState.Online; }
        }

        internal IValueProvider GetSlotValueProvider(int slotNumber)
        {
            return ValueProvider == null ? null : ValueProvider.GetSlotValueProvider(slotNumber);
        }

        /// <summary>
        /// Takes the device's values from a provider. A parameter file must be for the same family
        /// and product; its customisable menus become custom menus, and the options in the slots
        /// open their slot providers.
        /// </summary>
        public void OpenValueProvider(IValueProvider valueProvider)
        {
            CloseValueProvider();
            if (valueProvider == null)
            {
                return;
            }
            ValueProvider = valueProvider;
            valueProvider.ParameterValueReturn += OnParameterValueReturn;
            valueProvider.ParameterValuesReturn += OnParameterValuesReturn;
            SetConfigurationState(ConfigurationState.Identify);

            var file = valueProvider as IFileValueProvider;
            Identified = valueProvider.State && (file == null || file.Classifier == null || file.Classifier.EqualsIgnoreVersion(_classifier));
            if (Identified)
            {
                var monitorProvider = valueProvider as IValueMonitorProvider;
                if (monitorProvider != null)
                {
                    _monitor = monitorProvider.GetMonitor(this);
                    if (_monitor != null)
                    {
                        _monitor.ParameterValueReturn += OnParameterValueReturn;
                        _monitor.Start();
                    }
                }
                if (file != null)
                {
                    UpdateCustomMenus(file);
                }
                foreach (var slot in _slots.OfType<Slot>())
                {
                    slot.UpdateDeviceValueProvider();
                }
                SetConfigurationState(ConfigurationState.x3ConfigDone);
            }
            else
            {
                Log.Warn("Value provider does not hold " + _classifier.DeviceName);
                SetConfigurationState(ConfigurationState.Failed);
            }
            OnlineStateChanged?.Invoke(this, OnlineState);
            Raise(DestinationPropertyChanged, this);
            RaisePropertyChanged("ValueProvider");
        }

        /// <summary>
        /// Drops the value provider; the options in the slots drop theirs too.
        /// </summary>
        public void CloseValueProvider()
        {
            if (ValueProvider == null)
            {
                return;
            }
            foreach (var option in _slots.Select(s => s.Device).OfType<Device>().Where(d => d.DeviceRelationship == Relationship.Child))
            {
                option.CloseValueProvider();
            }
            DetachValueProvider();
        }

        /// <summary>
        /// Drops the value provider, leaving the options in the slots as they are.
        /// </summary>
        public void DetachValueProvider()
        {
            if (ValueProvider == null)
            {
                return;
            }
            ValueProvider.ParameterValueReturn -= OnParameterValueReturn;
            ValueProvider.ParameterValuesReturn -= OnParameterValuesReturn;
            if (_monitor != null)
            {
                _monitor.ParameterValueReturn -= OnParameterValueReturn;
                _monitor.Dispose();
                _monitor = null;
            }
            ValueProvider = null;
            Identified = false;
            SetConfigurationState(ConfigurationState.Offline);
            OnlineStateChanged?.Invoke(this, OnlineState);
            RaisePropertyChanged("ValueProvider");
        }

        /// <summary>
        /// A value that arrives from the provider or a monitor goes to its parameter and to the
        /// device setting bound to it.
        /// </summary>
        private void OnParameterValueReturn(int menuNumber, int parameterNumber, PValue value)
        {
            var parameter = Parameter(menuNumber, parameterNumber) as ParameterBase;
            if (parameter != null)
            {
                parameter.SetValueNoWrite(value);
            }
            IProperty bound;
            if (BoundListDictionary.TryGetValue(GetKey(menuNumber, parameterNumber), out bound))
            {
                ((ListProperty)bound).UpdateValue(value);
            }
            CompleteRequests(new[] { GetKey(menuNumber, parameterNumber) });
        }

        private void OnParameterValuesReturn(IDictionary<ParameterNumber, PValue> results)
        {
            foreach (var result in results)
            {
                OnParameterValueReturn(result.Key.Menu, result.Key.Parameter, result.Value);
            }
        }

        /// <summary>
        /// Ends each pushed request whose values have all arrived.
        /// </summary>
        private void CompleteRequests(IEnumerable<int> keys)
        {
            int completed = 0;
            lock (_pendingRequests)
            {
                foreach (var request in _pendingRequests.ToList())
                {
                    request.Value.ExceptWith(keys);
                    if (request.Value.Count == 0)
                    {
                        _pendingRequests.Remove(request.Key);
                        completed++;
                    }
                }
            }
            var handler = RequestValuesCompleteEvent;
            for (int i = 0; i < completed && handler != null; i++)
            {
                handler();
            }
        }

        internal int NextRequestId
        {
            get { return Interlocked.Increment(ref _requestId); }
        }

        /// <summary>
        /// Records the parameters of a block request, so that its end is reported when all their
        /// values have come back.
        /// </summary>
        internal bool PushValuesRequest(int id, IEnumerable<ParameterNumber> numbers)
        {
            if (ValueProvider == null)
            {
                return false;
            }
            lock (_pendingRequests)
            {
                HashSet<int> keys;
                if (!_pendingRequests.TryGetValue(id, out keys))
                {
                    _pendingRequests[id] = keys = new HashSet<int>();
                }
                keys.UnionWith(numbers.Select(n => GetKey(n.Menu, n.Parameter)));
            }
            return true;
        }

        internal bool RequestValues(List<ParameterNumber> numbers)
        {
            return ValueProvider != null && ValueProvider.RequestValues(numbers);
        }

        internal ValueList GetValues(List<ParameterNumber> numbers)
        {
            if (ValueProvider == null)
            {
                var values = new ValueList(ValueStatus.NoDataAvailable, numbers.Count);
                values.AddRange(numbers.Select(n => new PValue(ValueStatus.NoDataAvailable)));
                return values;
            }
            return ValueProvider.GetValues(numbers);
        }

        internal ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> numbersAndValues)
        {
            if (ValueProvider == null)
            {
                return new ValueStatusList(ValueStatus.NotAccessible, numbersAndValues.Select(n => ValueStatus.NotAccessible));
            }
            return ValueProvider.SetValues(numbersAndValues);
        }

        /// <summary>
        /// Reads a value. A monitored value is kept current by its monitor, so only a forced read
        /// goes to the provider for it.
        /// </summary>
        internal PValue GetValue(int menuNumber, int parameterNumber, PValue lastValue, bool readable, bool forceRead)
        {
            if (!readable)
            {
                lastValue.Status = ValueStatus.FailNotReadable;
                return lastValue;
            }
            if (ValueProvider == null)
            {
                lastValue.Status = ValueStatus.NoDataAvailable;
                return lastValue;
            }
            if (!forceRead && _monitor != null && _monitor.IsActive && IsMonitored(menuNumber, parameterNumber))
            {
                return lastValue;
            }
            return ValueProvider.GetValue(menuNumber, parameterNumber);
        }

        internal ValueStatus RequestValue(int menuNumber, int parameterNumber, bool readable)
        {
            if (!readable)
            {
                return ValueStatus.FailNotReadable;
            }
            if (ValueProvider == null)
            {
                return ValueStatus.NoDataAvailable;
            }
            return ValueProvider.RequestValue(menuNumber, parameterNumber) ? ValueStatus.Ok : ValueStatus.FailRequestInvalid;
        }

        internal ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value, bool writeable)
        {
            if (!writeable)
            {
                return ValueStatus.FailNotWritable;
            }
            if (ValueProvider == null)
            {
                return ValueStatus.NotAccessible;
            }
            return ValueProvider.SetValue(menuNumber, parameterNumber, value);
        }

        #endregion

        #region Monitoring

        /// <summary>
        /// Turns monitoring of a parameter on or off for a user; the parameter stays monitored while
        /// any user wants it.
        /// </summary>
        internal void SetMonitoring(int user, bool monitoringOn, int menuNumber, int parameterNumber)
        {
            var key = GetKey(menuNumber, parameterNumber);
            HashSet<int> users;
            lock (_monitored)
            {
                if (monitoringOn)
                {
                    if (!_monitored.TryGetValue(key, out users))
                    {
                        _monitored[key] = users = new HashSet<int>();
                        AddMonitor(menuNumber, parameterNumber);
                    }
                    users.Add(user);
                }
                else if (_monitored.TryGetValue(key, out users) && users.Remove(user) && users.Count == 0)
                {
                    _monitored.Remove(key);
                    if (_monitor != null)
                    {
                        _monitor.RemoveMonitor(menuNumber, parameterNumber);
                    }
                }
            }
        }

        private void AddMonitor(int menuNumber, int parameterNumber)
        {
            if (_monitor != null)
            {
                var parameter = Parameter(menuNumber, parameterNumber);
                _monitor.AddMonitor(menuNumber, parameterNumber, parameter == null ? 500 : parameter.RequestedUpdateRate);
            }
        }

        public void ClearMonitoring(object user)
        {
            if (user == null)
            {
                return;
            }
            lock (_monitored)
            {
                foreach (var key in _monitored.Keys.ToList())
                {
                    if (_monitored[key].Remove(user.GetHashCode()) && _monitored[key].Count == 0)
                    {
                        _monitored.Remove(key);
                        if (_monitor != null)
                        {
                            _monitor.RemoveMonitor(key >> 16, key & 0xFFFF);
                        }
                    }
                }
            }
        }

        internal bool IsMonitored(int menuNumber, int parameterNumber)
        {
            lock (_monitored)
            {
                return _monitored.ContainsKey(GetKey(menuNumber, parameterNumber));
            }
        }

        /// <summary>
        /// Monitors a monitored parameter again (e.g. after its menu was rebuilt); true when it is
        /// monitored.
        /// </summary>
        internal bool ReattachMonitoring(int menuNumber, int parameterNumber)
        {
            if (!IsMonitored(menuNumber, parameterNumber))
            {
                return false;
            }
            AddMonitor(menuNumber, parameterNumber);
            return true;
        }

        #endregion

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
