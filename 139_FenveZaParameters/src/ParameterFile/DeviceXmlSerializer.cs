/*
 * Reads and writes a device's parameter file as an XML element, either a "drive" root or an
 * "option" root, holding configuration attributes, persistent properties, parameters, customised
 * menus and, for drives, nested option elements for each slot. It also serves as an in-memory
 * parameter store: the _parameters list is the single source that both the menu and parameter
 * accessors read, so each change to it must be followed by UpdateAccessors or CreateAccessors.
 * SerializeDevice copies a live device into the fields, builds a child serializer for each
 * occupied slot, then calls SaveToXml. LoadFromXml goes the other way, parsing an existing element
 * into the same fields. The _loading flag is raised during a load so that setters neither mark the
 * file modified nor raise PropertyChanged, and the add-parameter methods raise no events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Menus;
using FenveZa.Parameters.ParameterFile.Internal;
using FenveZa.Parameters.ParameterFile.Strings;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Slots;

namespace FenveZa.Parameters.ParameterFile
{
    /// <summary>
    /// Helper class for serializing and deserializing XML based device parameter files
    /// </summary>
    public class DeviceXmlSerializer : IFileSlotData, IFileValueProvider, IValueProvider, IDeviceConfiguration, IParameters,
        IDeviceParameterAccessor, IMenuAccessor, IParameterBlockValues, IModifiableParameterSet, IPropertyCollection,
        INotifyPropertyChanged
    {
        #region Serialization strings

        /// <summary>
        /// Element and attribute names used in the file format. The root element's name alone
        /// ("drive" or "option") decides the device type on load, and only option roots carry the
        /// slot attribute.
        /// </summary>
        private const string DriveElementName = "drive";
        private const string OptionElementName = "option";
        private const string ParametersElementName = "parameters";
        private const string ParameterElementName = "parameter";
        private const string MenusElementName = "menus";
        private const string MenuElementName = "menu";
        private const string SchemaAttributeName = "schema";
        private const string ConfigurationElementName = "Configuration";
        private const string ModeElementName = "Mode";
        private const string RegionElementName = "Region";
        private const string ConnectionElementName = "Connection";
        private const string AddressAttributeName = "Address";
        private const string PortAttributeName = "Port";
        private const string BaudRateAttributeName = "Baudrate";
        private const string DisplayNameAttributeName = "name";
        private const string SerialNumberAttributeName = "serialnumber";
        private const string FirmwareAttributeName = "firmware";
        private const string SlotAttributeName = "slot";
        private const string PropertiesElementName = "Properties";
        private const string PropertyElementName = "Property";
        private const string PropertyNameAttributeName = "Name";
        private const string PropertyNoCloneAttributeName = "NoClone";

        #endregion

        #region Variables

        /// <summary>
        /// Backing list for every parameter in this file. Both accessors wrap this same list, and
        /// WriteOutParameters sorts it in place, so its order is visible through Parameters.
        /// </summary>
        private readonly List<IParameter> _parameters = new List<IParameter>();
        /// <summary>
        /// Child serializers for option slots, keyed by slot number. Only drives fill it, through
        /// SerializeDevice or GetOption. Serialisation options and Owner are pushed down to every
        /// entry.
        /// </summary>
        private readonly Dictionary<int, DeviceXmlSerializer> _slotCache = new Dictionary<int, DeviceXmlSerializer>();
        /// <summary>
        /// Named properties keyed by name. Only entries marked Persistent are written out by
        /// WriteOutProperties.
        /// </summary>
        private readonly Dictionary<string, PropertyItem> _properties = new Dictionary<string, PropertyItem>();

        /// <summary>
        /// Accessors built over _parameters. The menu accessor is refreshed with Requery after list
        /// changes, while the parameter accessor is only rebuilt by CreateAccessors or LoadFromXml.
        /// </summary>
        private FileMenuAccessor _menuAccessor;
        private FileParameterAccessor _parAccessor;
        /// <summary>
        /// Root XML element. It is null after ClearAllData until SaveToXml or a constructor creates
        /// it. After LoadFromXml it is the caller's own element, not a copy.
        /// </summary>
        private XElement _deviceNode;
        /// <summary>
        /// Zero for a drive; the slot number for an option.
        /// </summary>
        private int _slot;

        private IClassifier _classifier;
        private DeviceType _deviceType;

        /// <summary>
        /// Accepted schema range checked by CheckSchemaVersion. SchemaVersion is the value stamped
        /// on newly created root elements.
        /// </summary>
        private const int MinSchemaVersion = 1;
        private const int MaxSchemaVersion = 1;
        private const int SchemaVersion = 1;

        /// <summary>
        /// Backing delegate for the RequestValuesComplete event, which uses custom add/remove
        /// accessors.
        /// </summary>
        private RequestValuesEvent _requestValuesComplete;
        /// <summary>
        /// True only while LoadFromXml runs. SetModified and OnPropertyChanged do nothing while it
        /// is set, and State reports false.
        /// </summary>
        private bool _loading;
        private IRegion _region;
        private IMode _mode;
        private IModel _model;
        private CommsAddress _commsAddress;
        private ulong _serialNumber;
        private string _displayName;
        private int _firmwareVersion;
        private bool _includeMenuZero;
        /// <summary>
        /// File-level modified flag. IsModifiedByUser also checks each menu's own flag.
        /// </summary>
        protected bool _modified;
        private ParameterSerialisationOptions _parameterSerialisationOptions;
        /// <summary>
        /// Parent cast to IParameterFile, or null. WriteOutParameters compares raw-value flags
        /// against it to decide whether to write "rawvalues".
        /// </summary>
        private IParameterFile _parentParameterFile;
        private object _owner;

        #endregion

        #region Constructor

        /// <summary>
        /// Base constructor used by the public ones that take a parent. With no parent it defaults
        /// to names and captions. Otherwise it copies the parent's serialisation options and
        /// IncludeMenuZero. It creates neither accessors nor a root node.
        /// </summary>
        protected DeviceXmlSerializer(DeviceXmlSerializer parent)
        {
            if (parent == null)
            {
                _parameterSerialisationOptions = ParameterSerialisationOptions.IncludeCaptions | ParameterSerialisationOptions.IncludeNames;
            }
            else
            {
                _parameterSerialisationOptions = parent.ParameterSerialisationOptions;
                IncludeMenuZero = parent.IncludeMenuZero;
            }

            // The 'as' cast yields null when the parent is null or not an IParameterFile. In that
            // case ParameterValuesAreRaw keeps its default of false.
            _parentParameterFile = parent as IParameterFile;
            if (_parentParameterFile != null)
                ParameterValuesAreRaw = _parentParameterFile.ValuesAreRaw;
        }

        /// <summary>
        /// Creates an empty file for the given type. Drive gives a "drive" root. Every other type
        /// gives an "option" root stamped with the slot, which is also stored in _slot.
        /// </summary>
        public DeviceXmlSerializer(DeviceXmlSerializer parent, DeviceType type, int slot = 0)
            : this(parent)
        {
            _deviceType = type;
            if (type == DeviceType.Drive)
            {
                _deviceNode = new XElement(DriveElementName, new XAttribute(SchemaAttributeName, SchemaVersion));
            }
            else
            {
                _deviceNode = new XElement(OptionElementName,
                                            new XAttribute(SchemaAttributeName, SchemaVersion),
                                            new XAttribute(SlotAttributeName, slot));
                _slot = slot;
            }

            // Accessors must exist before any AddParameter call, because those methods look up
            // _parAccessor first.
            CreateAccessors();
        }

        /// <summary>
        /// Builds the file by parsing an existing drive or option element; LoadFromXml throws on a
        /// null or unrecognised root.
        /// </summary>
        public DeviceXmlSerializer(DeviceXmlSerializer parent, XElement deviceNode)
            : this(parent)
        {
            LoadFromXml(deviceNode);
        }

        /// <summary>
        /// Builds the file straight from a live device. It does not chain to the base constructor,
        /// so there is no parent file and IncludeMenuZero stays false. The slot is stored first
        /// because SerializeDevice stamps _slot on an option root. Option devices end up without
        /// nested options, since SerializeDevice turns includeOptions off for them.
        /// </summary>
        public DeviceXmlSerializer(IDevice device, int slot, ParameterSerialisationOptions options = ParameterSerialisationOptions.IncludeNames | ParameterSerialisationOptions.IncludeCaptions)
        {
            this.ParameterSerialisationOptions = options;
            this._slot = slot;
            SerializeDevice(device, true, false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of option nodes held in the device node.
        /// </summary>
        public int NumberOfOptions => _deviceNode == null ? 0 : _deviceNode.Elements(OptionElementName).Count();

        /// <summary>
        /// Gets the device node.
        /// </summary>
        public XElement DeviceNode
        {
            get { return _deviceNode; }
        }

        /// <summary>
        /// Permit serialisation of menu zero parameters.
        /// </summary>
        public bool IncludeMenuZero
        {
            get { return _includeMenuZero; }
            set
            {
                // PropertyChanged is raised only on a real change. Slot serializers created later
                // through GetOption copy this value from their parent.
                if (value != _includeMenuZero)
                {
                    _includeMenuZero = value;
                    OnPropertyChanged("IncludeMenuZero");
                }
            }
        }

        /// <summary>
        /// Options for serialising parameters. Applies only to serialisation, not deserialisation.
        /// </summary>
        public ParameterSerialisationOptions ParameterSerialisationOptions
        {
            get { return _parameterSerialisationOptions; }
            set
            {
                // Returning early on an unchanged value avoids walking the slot cache. A new value
                // is copied to every cached slot serializer, which pass it to their own caches in
                // turn.
                if (_parameterSerialisationOptions == value)
                    return;

                _parameterSerialisationOptions = value;

                foreach (var slot in _slotCache)
                    slot.Value.ParameterSerialisationOptions = value;
            }
        }

        /// <summary>
        /// The difference in the representation of the values of parameters (display vs. native)
        /// </summary>
        public bool ParameterValuesAreRaw { get; set; }

        #endregion

        #region Serialise method

        /// <summary>
        /// Serializes the device. Will also serialise slot files if includeOptions is true.
        /// </summary>
        /// <param name="device">The drive.</param>
        /// <param name="includeOptions">if set to <c>true</c> [include options].</param>
        /// <param name="differenceFromDefaultOnly">if set to true then don't write out parameters that have values that are the same as their defaults.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public XElement SerializeDevice(IDevice device, bool includeOptions, bool differenceFromDefaultOnly = false)
        {
            // A null device throws before any state is cleared.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Clears all previous state, including cached slot serializers and properties. The
            // setters below then mark the file modified again, but SaveToXml clears the flag at
            // the end, so the returned file starts unmodified.
            ClearAllData();

            if (device.Classifier.DeviceType == DeviceType.Drive)
            {
                _deviceNode = new XElement(DriveElementName, new XAttribute(SchemaAttributeName, SchemaVersion));
            }
            else if (device.Classifier.DeviceType == DeviceType.Option)
            {
                _deviceNode = new XElement(OptionElementName,
                                            new XAttribute(SchemaAttributeName, SchemaVersion),
                                            new XAttribute(SlotAttributeName, this._slot));
                // An option root never carries nested options, whatever the caller asked for.
                includeOptions = false;
            }
            else
                throw new ArgumentException(SR.UnableToSerializeDeviceException, "device");

            // Device types other than Drive and Option were rejected above, so only those two
            // reach this point.
            _deviceType = device.Classifier.DeviceType;

            Classifier = device.Classifier;
            Mode = device.Mode;
            Region = device.Region;
            Model = device.Model;
            DisplayName = device.DisplayName;
            SerialNumber = device.SerialNumber;
            FirmwareVersion = device.FirmwareVersion;

            // Copies the device's parameters with their per-parameter modified flag suppressed.
            // When differenceFromDefaultOnly is set, the filter in AddParametersInternal keeps
            // only parameters that differ from their defaults.
            AddParametersInternal(device.Parameters, true, differenceFromDefaultOnly);
            // Refreshes the menu accessor so Menus reflects the parameters just copied.
            UpdateAccessors();

            if (includeOptions && _deviceType == DeviceType.Drive)
            {
                foreach (ISlot slot in device.Slots)
                {
                    if (slot.Device == null)
                        continue;
                    // Each occupied slot gets its own serializer built from that slot's device,
                    // carrying the same serialisation options. Empty slots get no entry, so
                    // SaveToXml writes no element for them.
                    _slotCache[slot.Number] = new DeviceXmlSerializer(slot.Device, slot.Number, _parameterSerialisationOptions);
                }
            }
            
            // Writes configuration, properties, parameters and, for drives, the slot children, in
            // numerical parameter order.
            SaveToXml( includeOptions, true );

            return _deviceNode;
        }

        /// <summary>
        /// Resets the file to an empty state. The order matters: Clear() rebuilds the accessors
        /// only when parameters existed, so the CreateAccessors call near the end guarantees fresh
        /// accessors either way. The modified flag is cleared last because several setters here
        /// call SetModified.
        /// </summary>
        internal void ClearAllData()
        {
            Clear();
            Classifier = null;
            Model = null;
            Region = null;
            Language = null;
            FirmwareVersion = 0;
            CommsAddress = null;
            // 19200 is the same fallback baud rate that ParseConfigurationData uses when the
            // Connection element has none.
            CommsBaudRate = 19200;
            DisplayName = "";
            // A null node makes the next SaveToXml create a new root matching Type.
            _deviceNode = null;
            _slotCache.Clear();
            _properties.Clear();
            CreateAccessors();
            _modified = false;
        }

        /// <summary>
        /// Writes all in-memory state into the root element, creating the root first if it is null.
        /// When a node already exists, from a load or an earlier save, it is updated rather than
        /// rebuilt. The call ends by clearing the modified flags.
        /// </summary>
        public void SaveToXml(bool includeOptions = true, bool parametersInNumericalOrder = true)
        {
            if (_deviceNode == null)
            {
                // Type is the stored _deviceType. Anything other than Drive gets an option root
                // stamped with SlotNumber.
                if (Type == DeviceType.Drive)
                    _deviceNode = new XElement(DriveElementName, new XAttribute(SchemaAttributeName, SchemaVersion));
                else
                    _deviceNode = new XElement(OptionElementName,
                                                new XAttribute(SchemaAttributeName, SchemaVersion),
                                                new XAttribute(SlotAttributeName, this.SlotNumber));
            }

            // Configuration goes first, then properties, then parameters and menus. Slot children
            // are handled afterwards, so their nodes are added to a root that is already complete.
            WriteConfigurationData();
            WriteOutProperties();
            WriteOutParameters(parametersInNumericalOrder, ParameterSerialisationOptions);

            if (includeOptions)
            {
                // This query is lazy and runs again on every loop pass, so option elements added
                // in earlier passes are seen too.
                var options = _deviceNode.Elements(OptionElementName);
                foreach (var kvp in _slotCache)
                {
                    var nSlot = kvp.Key;
                    // Matches on the slot attribute text. For example, cache key 3 matches only
                    // slot="3".
                    var optionNode = options.Where(el => (string)el.Attribute(SlotAttributeName) == nSlot.ToString()).
                        FirstOrDefault();

                    // A cached serializer with no classifier has no device installed, so any
                    // existing element for that slot is deleted.
                    if (kvp.Value.Classifier == null)
                    {
                        // no option installed
                        if (optionNode != null)
                            optionNode.Remove();
                    }
                    else
                    {
                        // The child writes its own node without nested options. That node then
                        // either replaces the slot's existing element or is appended to the root.
                        kvp.Value.SaveToXml(false, parametersInNumericalOrder);
                        if (optionNode != null)
                            optionNode.ReplaceWith(kvp.Value.DeviceNode);
                        else
                            _deviceNode.Add(kvp.Value.DeviceNode);
                    }
                }
            }
            // Clears this file's flag and its menus' flags. Each slot child cleared its own flags
            // in its SaveToXml call above.
            ResetModifiedByUser();
        }

        #endregion

        #region Deserialise methods

        /// <summary>
        /// Loads from an XElement.
        /// </summary>
        /// <param name="deviceNode">The XElement.</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public void LoadFromXml(XElement deviceNode)
        {
            // A null node throws before any state is touched.
            if (deviceNode == null)
            {
                throw new ArgumentNullException("deviceNode");
            }

            // Raised before ClearAllData, so the resets and the parsing below neither mark the
            // file modified nor raise PropertyChanged.
            _loading = true;

            ClearAllData();

            // The XName is compared with plain names, so the root must be exactly "drive" or
            // "option" with no namespace.
            if (deviceNode.Name == DriveElementName)
            {
                _deviceType = DeviceType.Drive;
            }
            else if (deviceNode.Name == OptionElementName)
            {
                _deviceType = DeviceType.Option;
            }
            else
            {
                throw new ArgumentException(SR.RootNodeNotRecognised, "deviceNode");
            }

            // The caller's element is kept by reference, so later SaveToXml calls edit that same
            // element in place.
            _deviceNode = deviceNode;

            // Parameters must be read before the menu accessor is built, because
            // InitialiseMenuAccessorAndReadMenus creates menus from the loaded list and then
            // applies the stored menu attributes to them.
            ParseConfigurationData();
            ReadInParameters();
            ReadInProperties();
            InitialiseMenuAccessorAndReadMenus();

            // The parameter accessor is rebuilt over the loaded list, replacing the one
            // ClearAllData created.
            _parAccessor = new FileParameterAccessor(_parameters);

            _loading = false;
            _modified = false;
        }

        /// <summary>
        /// Reads the classifier, identity attributes, the optional Configuration element and the
        /// optional Connection element from the root node.
        /// </summary>
        private void ParseConfigurationData()
        {
            _classifier = ObjectSerializers.DeserializeClassifierNode(_deviceNode);
            // The device type on the classifier is forced to match the root element's name,
            // whatever the classifier node said.
            if (_classifier != null)
                ((Classifier)_classifier).DeviceType = _deviceType;
            DisplayName = _deviceNode.GetAttributeValue(DisplayNameAttributeName, "");
            SerialNumber = _deviceNode.GetAttributeValueAsUnsignedLong(SerialNumberAttributeName);
            FirmwareVersion = _deviceNode.GetAttributeValueAsInt(FirmwareAttributeName);
            // Drive roots have no slot attribute, so for them this gives whatever default
            // GetAttributeValueAsInt returns.
            _slot = _deviceNode.GetAttributeValueAsInt(SlotAttributeName);

            XElement el = _deviceNode.Element(ConfigurationElementName);

            if (el != null)
            {
                string enumName;
                long enumValue;

                XElement enumNode = el.Element(ModeElementName);

                // Mode is replaced only when the element exists and converts to a name/value pair;
                // otherwise the current value is kept. Region below follows the same rule.
                if (enumNode != null && enumNode.ElementToNameValue(out enumName, out enumValue))
                    Mode = new Mode(enumName, enumValue);

                enumNode = el.Element(RegionElementName);

                if (enumNode != null && enumNode.ElementToNameValue(out enumName, out enumValue))
                    Region = new Region(enumName, enumValue);

                Model = ObjectSerializers.DeserializeModelNode(el);
            }

            XElement ConnectionData = _deviceNode.Element(ConnectionElementName);
            if (ConnectionData != null)
            {
                string address = ConnectionData.GetAttributeValue(AddressAttributeName, "");
                // The port defaults to 1 when absent. The address also carries this file's slot
                // number.
                int port = ConnectionData.GetAttributeValueAsInt(PortAttributeName, 1);
                CommsAddress = new CommsAddress(address, _slot, port);

                // Baud rate defaults to 19200 when the attribute is absent.
                CommsBaudRate = ConnectionData.GetAttributeValueAsInt(BaudRateAttributeName, 19200);
            }
        }

        /// <summary>
        /// Fills _parameters from the parameters element. Elements that ParameterSerialiser.FromXml
        /// turns into null are skipped. Parameters are appended directly, so no events fire and
        /// Owner is not set on them.
        /// </summary>
        private void ReadInParameters()
        {
            XElement parameterNode = _deviceNode.Element(ParametersElementName);
            if (parameterNode != null)
            {
                // RawValues attribute on Parameters element
                ParameterValuesAreRaw = parameterNode.GetAttributeValueAsBool("rawvalues", ParameterValuesAreRaw);

                foreach (IParameter par in from n in parameterNode.Elements(ParameterElementName)
                                           let param = ParameterSerialiser.FromXml(n)
                                           where param != null
                                           select param)
                    _parameters.Add(par);
            }
        }

        /// <summary>
        /// Builds the menu accessor over the loaded parameters, then overlays stored menu
        /// attributes. A missing menus element leaves the menus exactly as derived from the
        /// parameters.
        /// </summary>
        private void InitialiseMenuAccessorAndReadMenus()
        {
            _menuAccessor = new FileMenuAccessor(_parameters);

            XElement node = _deviceNode.Element(MenusElementName);
            if (node == null)
                return;

            foreach (XElement menuNode in node.Elements(MenuElementName))
            {
                // A menu element with a missing or negative "num" is ignored. The -1 default makes
                // a missing attribute fail the check below.
                int menuNumber = menuNode.GetAttributeValueAsInt("num", -1);
                if (menuNumber < 0)
                    continue;

                string menuCaption = menuNode.GetAttributeValue("caption", "");
                string menuKeyPad = menuNode.GetAttributeValue("keypad", "");
                string menuName = menuNode.GetAttributeValue(DisplayNameAttributeName, "");
                string subType = menuNode.GetAttributeValue("subtype", "");

                // Menus listed in the file but having no parameters are still created here.
                FileMenu menu = _menuAccessor.GetOrCreateMenu(menuNumber);
                // Empty caption, keypad and name attributes leave the menu's existing values in
                // place.
                if (!string.IsNullOrEmpty(menuCaption))
                    menu.Caption = menuCaption;
                if (!string.IsNullOrEmpty(menuKeyPad))
                    menu.Keypad = menuKeyPad;
                if (!string.IsNullOrEmpty(menuName))
                    menu.Name = menuName;
                MenuSubType finalSubType;
                // The subtype is parsed case-insensitively. Unknown names leave the menu type as
                // it was.
                if (!string.IsNullOrEmpty(subType) && Enum.TryParse(subType, true, out finalSubType))
                    menu.Type = finalSubType;
                menu.Version = menuNode.GetAttributeValueAsInt("version");
                menu.CRC = menuNode.GetAttributeValueAsUInt("crc");
                menu.IsUserCustomised = menuNode.GetAttributeValueAsBool("userCustomised");
                // A menu marked as user customised is always made customisable as well.
                if (menu.IsUserCustomised)
                    menu.IsCustomisable = true;
            }
        }

        /// <summary>
        /// Every child of the properties element is read as a property, whatever its element name.
        /// Entries without a Name attribute are skipped. A repeated name throws from
        /// Dictionary.Add.
        /// </summary>
        private void ReadInProperties()
        {
            XElement PropertiesNode = _deviceNode.Element(PropertiesElementName);
            if (PropertiesNode != null)
            {
                foreach (XElement p in PropertiesNode.Elements())
                {
                    string name = p.GetAttributeValue(PropertyNameAttributeName, null);
                    bool noClone = p.GetAttributeValueAsBool(PropertyNoCloneAttributeName);
                    if (!string.IsNullOrEmpty(name))
                        _properties.Add(name, new PropertyItem(name, p.Value, true, noClone));
                }
            }
        }

        #endregion

        #region Serialize Helper methods

        /// <summary>
        /// Writes the classifier node, identity attributes, the configuration element and the
        /// connection element into the root node.
        /// </summary>
        private void WriteConfigurationData()
        {
            XElement classifierNode = ObjectSerializers.SerializeClassifierNode(_classifier);

            if (classifierNode != null)
                _deviceNode.AddOrReplaceElement(classifierNode, true);

            // Passing null to SetAttributeValue removes the attribute. So an empty display name, a
            // zero serial number or a zero firmware version leaves no attribute at all, and those
            // are the values ParseConfigurationData reads back as defaults.
            _deviceNode.SetAttributeValue(DisplayNameAttributeName, DisplayName != "" ? DisplayName : null);
            _deviceNode.SetAttributeValue(SerialNumberAttributeName, SerialNumber > 0 ? SerialNumber.ToString(CultureInfo.InvariantCulture) : null);
            _deviceNode.SetAttributeValue(FirmwareAttributeName, FirmwareVersion > 0 ? FirmwareVersion.ToString(CultureInfo.InvariantCulture) : null);

            // Mode is always offered. Region and Model are written only when the classifier says
            // the device is a drive.
            var configuration = _deviceNode.GetOrCreateChildElement(ConfigurationElementName);

            var element = XmlHelpers.EnumToElement(ModeElementName, Mode);
            configuration.AddOrReplaceElement(ModeElementName, element);

            if (_classifier != null && _classifier.DeviceType == DeviceType.Drive)
            {
                element = XmlHelpers.EnumToElement(RegionElementName, Region);
                configuration.AddOrReplaceElement(RegionElementName, element);

                if (Model != null)
                {
                    element = ObjectSerializers.SerializeModelNode(Model);
                    configuration.AddOrReplaceElement(element, true);
                }
            }
            // The configuration element is removed again if nothing was written into it.
            if (configuration.IsEmpty)
                configuration.Remove();

            // Connection data is written only for a valid address. The port is omitted for IP
            // addresses and for COM ports of zero or less, and the baud rate is written only for
            // non-IP addresses. Otherwise any old Connection element is removed.
            if (CommsAddress != null && CommsAddress.IsValid)
            {
                XElement connectionData = _deviceNode.GetOrCreateChildElement(ConnectionElementName);
                connectionData.SetAttributeValue(AddressAttributeName, CommsAddress.Address);
                connectionData.SetAttributeValue(PortAttributeName, CommsAddress.IsIPAddress || CommsAddress.ComPort <= 0 ? null : CommsAddress.ComPort.ToString(CultureInfo.InvariantCulture));
                if (!CommsAddress.IsIPAddress)
                    connectionData.SetAttributeValue(BaudRateAttributeName, CommsBaudRate);
            }
            else
                _deviceNode.RemoveElement(ConnectionElementName);
        }

        /// <summary>
        /// Rebuilds the parameters and menus elements from scratch on every call and swaps them
        /// into the root, collecting each parameter's parent menu along the way.
        /// </summary>
        private void WriteOutParameters(bool inOrder, ParameterSerialisationOptions serializeOptions)
        {
            var paramNode = new XElement(ParametersElementName);
            var menuNode = new XElement(MenusElementName);

            // The attribute is written when values are raw, or when the flag differs from the
            // parent file's flag. For example, a parent file with raw values and this file without
            // them gives rawvalues="false".
            if (ParameterValuesAreRaw || (_parentParameterFile != null && ParameterValuesAreRaw != _parentParameterFile.ValuesAreRaw))
                paramNode.Add(new XAttribute("rawvalues", ParameterValuesAreRaw));

            var menus = new Dictionary<int, IMenu>();

            // The sort changes _parameters itself, so Parameters enumerates in the sorted order
            // afterwards.
            if (inOrder)
                _parameters.Sort(new ParameterComparer());

            // Tracks the previous parameter's menu number so that each menu is registered once.
            // menuModified is refreshed only when a menu number first enters the dictionary, and
            // it is passed to ToXml for every parameter that follows.
            int menuNumber = -1;
            bool menuModified = false;
            foreach (IParameter item in _parameters)
            {
                if (item.MenuNumber != menuNumber)
                {
                    menuNumber = item.MenuNumber;
                    if (!menus.ContainsKey(menuNumber) && item.ParentMenu != null)
                    {
                        menus.Add(menuNumber, item.ParentMenu);
                        menuModified = item.ParentMenu.IsUserCustomised;
                    }
                }

                // This check comes after the menu has been registered, so menu 0 can still produce
                // a menu element even though its parameters are skipped.
                if (!IncludeMenuZero && item.MenuNumber == 0)
                    continue;

                // when writing out parameters from devices, we want names, captions, minimums and maximums
                // (the method asks whether the param is dirty or not and itself decides what to write out)
                serializeOptions |= ParameterSerialisationOptions.IncludeAll;
                // The parameter is written with the forced options and its menu's customisation
                // state.
                paramNode.Add(ParameterSerialiser.ToXml(item, serializeOptions, false, menuModified));
            }

            // The parameters element is added even when it holds no parameter entries.
            _deviceNode.AddOrReplaceElement(paramNode);

            // IncludeMenus writes every collected menu. Adding IncludeUserCustomisedMenusOnly
            // keeps menu elements but limits caption and keypad to customised or overridden
            // values. The loop above ORs IncludeAll into serializeOptions for each parameter it
            // writes, and checkForUserCustomisation reflects that.
            bool writeMenuData = ((serializeOptions & ParameterSerialisationOptions.IncludeMenus) != 0);
            bool writeMenuDataAlways = (writeMenuData && ((serializeOptions & ParameterSerialisationOptions.IncludeUserCustomisedMenusOnly) == 0));
            bool checkForUserCustomisation = ((serializeOptions & ParameterSerialisationOptions.IncludeAll) != 0);

            foreach (var kvp in menus)
            {
                // A menu element is kept only if hasData ends up true. For example, with
                // IncludeMenus clear, a menu whose caption was overridden still gets an element
                // with num, caption, name and subtype.
                bool hasData = writeMenuData;
                bool isUserCustomised = (writeMenuDataAlways || (checkForUserCustomisation && kvp.Value.IsUserCustomised));
                var node = new XElement(MenuElementName, new XAttribute("num", kvp.Key));

                var menu = kvp.Value;
                // Caption and keypad are each written when the menu is treated as customised or
                // when that property has been overridden.
                if (menu.Property("Caption") != null && (isUserCustomised || menu.Property("Caption").Overridden))
                {
                    node.Add(new XAttribute("caption", kvp.Value.Caption));
                    hasData = true;
                }
                if (menu.Property("Keypad") != null && (isUserCustomised || menu.Property("Keypad").Overridden))
                {
                    node.Add(new XAttribute("keypad", kvp.Value.Keypad));
                    hasData = true;
                }
                if (hasData)
                {
                    if (kvp.Value.Name != null)
                        node.Add(new XAttribute(DisplayNameAttributeName, kvp.Value.Name));

                    node.Add(new XAttribute("subtype", kvp.Value.Type));

                    // crc, version and userCustomised are written only for customised menus;
                    // InitialiseMenuAccessorAndReadMenus reads these same attributes back.
                    if (kvp.Value.IsUserCustomised)
                    {
                        node.Add(new XAttribute("userCustomised", true));
                        node.Add(new XAttribute("crc", kvp.Value.CRC));
                        node.Add(new XAttribute("version", kvp.Value.Version));
                    }

                    menuNode.Add(node);
                }
            }

            // When no menu qualifies, any menus element left from an earlier save or load is
            // removed.
            if (menuNode.HasElements)
                _deviceNode.AddOrReplaceElement(menuNode);
            else
            {
                var oldMenuNode = _deviceNode.Element(MenusElementName);
                if (oldMenuNode != null)
                    oldMenuNode.Remove();
            }
        }

        /// <summary>
        /// Writes only persistent properties. With none, any existing Properties element is
        /// removed.
        /// </summary>
        private void WriteOutProperties()
        {
            List<KeyValuePair<string, PropertyItem>> properties =
                _properties.Where(p => p.Value.Persistent).ToList();

            if (properties.Count == 0)
            {
                var node = _deviceNode.Element(PropertiesElementName);
                if (node != null)
                    node.Remove();

                return;
            }

            var parElement = new XElement(PropertiesElementName);
            foreach (var kV in properties)
            {
                // Properties with a null value are skipped. Others are written with their name,
                // the NoClone flag and the value as CDATA, which ReadInProperties reads back
                // through the element's text.
                if (kV.Value.Value != null)
                    parElement.Add(new XElement(PropertyElementName,
                                                new XAttribute(PropertyNameAttributeName, kV.Key),
                                                new XAttribute(PropertyNoCloneAttributeName, kV.Value.NoClone),
                                                new XCData(kV.Value.Value)));
            }
            _deviceNode.AddOrReplaceElement(parElement);
        }

        #endregion

        #region IDevice Support

        #region Manipulate parameter file

        #region AddParameter(s)

        /// <summary>
        /// Adds a copy of the parameter, or updates the value of the one with the same menu and
        /// number. The update path copies the caption only when it is overridden on the incoming
        /// parameter. It neither sets the file's modified flag nor raises an event.
        /// </summary>
        public void AddParameter(IParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(ParameterElementName);
            }

            var existingParameter = _parAccessor.Parameter(parameter.MenuNumber, parameter.Number);
            if (existingParameter != null)
            {
                existingParameter.Value = parameter.Value;

                if (existingParameter is Parameter)
                {
                    var caption = parameter.Property("Caption");

                    if (caption != null && caption.Overridden)
                        ((Parameter)existingParameter).Caption = parameter.Caption;
                }
            }
            else
            {
                // A new copy is appended; the menu accessor refresh and the ParameterAdded event
                // are skipped while loading.
                var par = AddParameterInternal(parameter, false);
                if (!_loading)
                {
                    SetModified();
                    UpdateAccessors();
                    RaiseParameterAdded(par);
                }
            }
        }

        /// <summary>
        /// Same add-or-update rule keyed by menu and number. The new Parameter takes this file's
        /// Owner, which copies made through AddParameterInternal do not get here.
        /// </summary>
        public void AddParameter(int menu, int parameter, PValue value)
        {
            var existingParameter = _parAccessor[menu, parameter];
            if (existingParameter != null)
            {
                existingParameter.Value = value;
            }
            else
            {
                var par = new Parameter(menu, parameter, value) { Owner = this.Owner };
                _parameters.Add(par);
                
                if (!_loading)
                {
                    SetModified();
                    UpdateAccessors();
                    RaiseParameterAdded(par);
                }
            }
        }

        /// <summary>
        /// Batch form of AddParameter. Existing parameters are updated silently, and all new copies
        /// are reported together in one ParameterAdded event, raised only when at least one was
        /// added.
        /// </summary>
        public void AddParameters(IEnumerable<IParameter> parameters)
        {
            var addedParameters = new List<Parameter>();
            foreach (var parameter in parameters)
            {
                var existingParameter = _parAccessor[parameter.MenuNumber, parameter.Number];
                if (existingParameter != null)
                {
                    existingParameter.Value = parameter.Value;

                    if (existingParameter is Parameter)
                    {
                        var caption = parameter.Property("Caption");

                        if (caption != null && caption.Overridden)
                            ((Parameter)existingParameter).Caption = parameter.Caption;
                    }
                }
                else
                {
                    addedParameters.Add(AddParameterInternal(parameter, false));
                }
            }

            if (!_loading && addedParameters.Count > 0)
            {
                SetModified();
                UpdateAccessors();
                RaiseParametersAdded(addedParameters, addedParameters.Count);
            }
        }

        #endregion

        #region RemoveParameter

        public void RemoveParameter(IParameter parameter)
        {
            RemoveParameter(parameter.MenuNumber, parameter.Number);
        }

        /// <summary>
        /// Does nothing when no parameter matches. Otherwise it marks the file modified, removes
        /// the parameter, refreshes the menu accessor and raises ParameterRemoved.
        /// </summary>
        public void RemoveParameter(int menu, int parameter)
        {
            var existingParameter = _parAccessor[menu, parameter];
            if (existingParameter != null)
            {
                SetModified();
                _parameters.Remove(existingParameter);
                UpdateAccessors();
                RaiseParameterRemoved(existingParameter);
            }
        }

        #endregion

        #region Add/Remove Parameter Events

        public event EventHandler<ParameterAddedArgs> ParameterAdded;

        private void RaiseParameterAdded(IParameter par)
        {
            if (ParameterAdded != null)
                ParameterAdded(this, new ParameterAddedArgs(par));
        }

        /// <summary>
        /// Reports a batch in one event, with the count passed alongside the sequence.
        /// </summary>
        private void RaiseParametersAdded(IEnumerable<IParameter> pars, int count)
        {
            if (ParameterAdded != null)
                ParameterAdded(this, new ParameterAddedArgs(pars, count));
        }

        public event EventHandler<ParameterRemovedArgs> ParameterRemoved;

        private void RaiseParameterRemoved(IParameter par)
        {
            if (ParameterRemoved != null)
                ParameterRemoved(this, new ParameterRemovedArgs(par));
        }

        #endregion

        #region Internal Add/RemoveParameter methods

        /// <summary>
        /// Adds a parameter
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="dontSetModifiedFlag">if set to <c>true</c>, the modified flag won't be set by this operation.</param>
        /// <param name="useDefaultValueIfStatusNotOk">if set to true and not dontSetModifiedFlag and the value status on the IParameter isn't ok then use the parameter's default value</param>
        internal Parameter AddParameterInternal(IParameter parameter, bool dontSetModifiedFlag, bool useDefaultValueIfStatusNotOk = false)
        {
            // The copy constructor receives dontSetModifiedFlag, which governs the parameter's own
            // flag. The file's flag is still set below, except while loading.
            var addedParameter = new Parameter(parameter, dontSetModifiedFlag, useDefaultValueIfStatusNotOk);
            _parameters.Add(addedParameter);

            SetModified();

            return addedParameter;
        }

        /// <summary>
        /// Copies a sequence of parameters. With dfdOnly set, only parameters that are visible,
        /// cloneable and writeable, and that either have no default or differ from it, are copied.
        /// The menu accessor is not refreshed here, so callers follow with UpdateAccessors.
        /// </summary>
        public void AddParametersInternal(IEnumerable<IParameter> parameters, bool dontSetModifiedFlag, bool dfdOnly)
        {
            foreach (IParameter item in parameters)
            {
                if (dfdOnly)
                {
                    if (item.Visible && item.Cloneable && item.Writeable && (item.NoDefault || item.Value != item.Default))
                    {
                        AddParameterInternal(item, dontSetModifiedFlag, false);
                    }
                }
                else
                {
                    AddParameterInternal(item, dontSetModifiedFlag, false);
                }
            }
        }

        #endregion

        #endregion

        #region Internal methods

        /// <summary>
        /// Ignored while loading, so parsing never marks a file modified.
        /// </summary>
        protected void SetModified()
        {
            if (!_loading)
                _modified = true;
        }

        /// <summary>
        /// Both accessors wrap the same _parameters list.
        /// </summary>
        private void CreateAccessors()
        {
            _menuAccessor = new FileMenuAccessor(_parameters);
            _parAccessor = new FileParameterAccessor(_parameters);
        }

        /// <summary>
        /// Only the menu accessor is re-queried; the parameter accessor keeps the instance it was
        /// built with.
        /// </summary>
        internal void UpdateAccessors()
        {
            _menuAccessor.Requery(_parameters);
        }

        /// <summary>
        /// Returns the serializer for a slot, for drives only; option files always return null. A
        /// cached entry wins. Otherwise the option element is looked up by its slot attribute and,
        /// when create is set, added if missing. The element is then wrapped in a child serializer
        /// that takes this file as parent, and the result is cached.
        /// </summary>
        protected DeviceXmlSerializer GetOption(int slotNumber, bool create)
        {
            if (_deviceType == DeviceType.Drive)
            {
                DeviceXmlSerializer result;
                if (_slotCache.TryGetValue(slotNumber, out result))
                    return _slotCache[slotNumber];

                var option = _deviceNode.Elements(OptionElementName).Where(el => (string)el.Attribute(SlotAttributeName) == slotNumber.ToString(CultureInfo.InvariantCulture)).FirstOrDefault();

                if (option == null & create)
                {
                    // A newly created option element carries only the slot attribute. The child
                    // serializer then loads it as an empty option.
                    option = new XElement(OptionElementName, new XAttribute(SlotAttributeName, slotNumber));
                    _deviceNode.Add(option);
                }

                if (option != null)
                {
                    result = new DeviceXmlSerializer(this, option);
                    _slotCache[slotNumber] = result;
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Drops the slot from the cache and deletes its option element from the XML, if one
        /// exists.
        /// </summary>
        internal void RemoveOptionInternal(int slot)
        {
            _slotCache.Remove(slot);
            var option = _deviceNode.Elements(OptionElementName).FirstOrDefault(e => (string)e.Attribute(SlotAttributeName) == slot.ToString());
            if (option != null)
                option.Remove();
        }

        /// <summary>
        /// True only when the root's schema attribute lies within MinSchemaVersion to
        /// MaxSchemaVersion, which is currently just 1.
        /// </summary>
        private bool CheckSchemaVersion()
        {
            int schemaVersion = _deviceNode.GetAttributeValueAsInt(SchemaAttributeName);

            if (schemaVersion < MinSchemaVersion || schemaVersion > MaxSchemaVersion)
                return false;

            return true;
        }

        #endregion

        #region IParameterBlockValues, IDeviceParameterAccessor Support

        #region Implicit Implementations

        /// <summary>
        /// False while a load is in progress.
        /// </summary>
        public bool State
        {
            get
            {
                return _parameters != null && !_loading;
            }
        }

        /// <summary>
        /// Linear search by menu and number. A match returns its value with status NoSerror. A miss
        /// returns a default PValue with status ObjectBusy.
        /// </summary>
        public PValue GetValue(int menuNumber, int parameterNumber)
        {
            var status = ValueStatus.ObjectBusy;
            var result = new PValue();
            var parameter = _parameters.Where(p => p.MenuNumber == menuNumber && p.Number == parameterNumber).FirstOrDefault();

            if (parameter != null)
            {
                // Status == 0 means OK.
                status = ValueStatus.NoSerror;
                result = parameter.Value;
            }

            result.Status = status;
            return result;
        }

        /// <summary>
        /// A null sequence throws NullReferenceException. Each requested number gets its value and
        /// status from GetValue, in the same order, inside a list whose overall status is NoSerror.
        /// </summary>
        public ValueList GetValues(IEnumerable<ParameterNumber> parameters)
        {
            if (parameters == null)
            {
                throw new NullReferenceException(ParametersElementName);
            }

            var values = new ValueList(ValueStatus.NoSerror);
            foreach (var param in parameters)
            {
                values.Add(GetValue(param.Menu, param.Parameter));
            }

            return values;
        }

        /// <summary>
        /// Answers synchronously through ParameterValueReturn. It returns false when nobody
        /// subscribes.
        /// </summary>
        public bool RequestValue(int menuNumber, int parameterNumber)
        {
            if (ParameterValueReturn != null)
            {
                ParameterValueReturn(menuNumber, parameterNumber, GetValue(menuNumber, parameterNumber));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates a matching parameter or appends a new one carrying this Owner. The file's
        /// modified flag and ParameterAdded are set only on append, and the menu accessor is not
        /// refreshed. The result is always NoSerror.
        /// </summary>
        public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value)
        {
            var existing = _parameters.Where(p => p.MenuNumber == menuNumber && p.Number == parameterNumber).FirstOrDefault();
            if (existing != null)
            {
                existing.Value = value;
            }
            else
            {
                var addedParameter = new Parameter(menuNumber, parameterNumber) { Value = value, Owner = this.Owner };
                _parameters.Add(addedParameter);
                SetModified();
                RaiseParameterAdded(addedParameter);
            }

            return ValueStatus.NoSerror;
        }

        /// <summary>
        /// Passes create=true, so a drive gains an option element for an unknown slot. For an
        /// option file the result is null.
        /// </summary>
        public IValueProvider GetSlotValueProvider(int slotNumber)
        {
            return GetOption(slotNumber, true);
        }

        public event ParameterValueRequest ParameterValueReturn;
        public event ParameterValuesRequest ParameterValuesReturn;

        /// <summary>
        /// Per-entry add-or-update like SetValue. Each entry reports NoSerror. Appends raise
        /// ParameterAdded but do not call SetModified.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues)
        {
            var result = new List<ValueStatus>();
            foreach (var item in parametersAndValues)
            {
                int menu = item.Key.Menu;
                int parameterNumber = item.Key.Parameter;

                var existing = _parameters.Where(p => p.MenuNumber == menu && p.Number == parameterNumber).FirstOrDefault();
                if (existing != null)
                {
                    existing.Value = item.Value;
                }
                else
                {
                    var addedParameter = new Parameter(menu, parameterNumber) { Value = item.Value, Owner = this.Owner };
                    _parameters.Add(addedParameter);
                    RaiseParameterAdded(addedParameter);
                }

                result.Add(ValueStatus.NoSerror);
            }

            return new ValueStatusList(ValueStatus.NoSerror, result);
        }

        /// <summary>
        /// Returns false without a subscriber. Otherwise it builds a dictionary from parameter
        /// number to value through GetValue and hands it to ParameterValuesReturn in one call.
        /// </summary>
        public bool RequestValues(IEnumerable<ParameterNumber> parameters)
        {
            if (ParameterValuesReturn == null)
                return false;

            var result = parameters.ToDictionary(p => p, p => GetValue(p.Menu, p.Parameter));

            ParameterValuesReturn(result);
            return true;
        }

        #endregion

        #region Explicit Implementations

        #region IDeviceConfiguration implmentation

        /// <summary>
        /// Setting null always counts as a change, as does any value while the current classifier
        /// is null; otherwise Equals decides. For example, assigning null twice marks the file
        /// modified both times.
        /// </summary>
        public IClassifier Classifier
        {
            get { return _classifier; }
            set
            {
                if (value == null || _classifier == null || !_classifier.Equals(value))
                {
                    _classifier = value;
                    SetModified();
                    OnPropertyChanged("Classifier");
                }
            }
        }

        public CommsAddress CommsAddress
        {
            get { return _commsAddress; }
            set
            {
                if (_commsAddress != value)
                {
                    _commsAddress = value;
                    SetModified();
                    OnPropertyChanged("CommsAddress");
                }
            }
        }

        /// <summary>
        /// Plain value: changing it neither marks the file modified nor raises PropertyChanged.
        /// </summary>
        public int CommsBaudRate { get; set; }

        public ulong SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                if (value != _serialNumber)
                {
                    _serialNumber = value;
                    SetModified();
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (value != _displayName)
                {
                    _displayName = value;
                    SetModified();
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public int FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                if (value != _firmwareVersion)
                {
                    _firmwareVersion = value;
                    SetModified();
                    OnPropertyChanged("FirmwareVersion");
                }
            }
        }

        /// <summary>
        /// The Model setter does not mark the file modified, so it is marked here explicitly.
        /// </summary>
        public void SetModelString(string model, long value, int multiplier)
        {
            Model = new Model(model, value, multiplier);
            SetModified();
        }

        #endregion

        #region IParameterAccessor implementation (less basic methods)

        /// <summary>
        /// An empty list is left alone and the modified flag untouched. Otherwise the list is
        /// cleared and both accessors are rebuilt. ParameterRemoved is not raised.
        /// </summary>
        public void Clear()
        {
            if (_parameters.Count != 0)
            {
                _parameters.Clear();
                CreateAccessors();
                SetModified();
            }
        }

        /// <summary>
        /// Replaces a whole menu. Parameters already in that menu are removed one at a time, each
        /// raising ParameterRemoved. Copies of the new menu's parameters are then added and
        /// reported in one event, which lists the source menu's parameters rather than the copies.
        /// </summary>
        public void AddMenu(IMenu menu)
        {
            ClearMenu(menu.Number);
            AddParametersInternal(menu.Parameters, true, false);
            UpdateAccessors();

            RaiseParametersAdded(menu.Parameters, menu.Parameters.Count());
        }

        public void ClearMenu(int menuNumber)
        {
            // ToList snapshots the matches, because RemoveParameter changes _parameters during the
            // loop and would otherwise break the enumeration.
            foreach (IParameter item in _parameters.Where(p=>p.MenuNumber == menuNumber).ToList())
                RemoveParameter(item);
        }

        #endregion

        #region IModifiable Implementation

        /// <summary>
        /// True when the file flag is set or any menu reports its own modification.
        /// </summary>
        public virtual bool IsModifiedByUser
        {
            get
            {
                if (_modified)
                    return true;

                foreach (var item in Menus)
                {
                    if (item.IsModifiedByUser)
                        return true;
                }
                return false;
            }
        }

        public virtual void ResetModifiedByUser()
        {
            _modified = false;

            foreach (var item in Menus)
            {
                item.ResetModifiedByUser();
            }
        }

        #endregion

        #region properties

        public DeviceType Type
        {
            get { return _deviceType; }
        }

        /// <summary>
        /// Mode, Region and Model compare with ==. They raise PropertyChanged on change, but unlike
        /// the Classifier setter they leave the modified flag alone.
        /// </summary>
        public IMode Mode
        {
            get { return _mode; }

            set
            {
                if (value == _mode)
                    return;
                _mode = value;
                OnPropertyChanged("Mode");
            }
        }

        public IRegion Region
        {
            get { return _region; }

            set
            {
                if (value == _region)
                    return;
                _region = value;
                OnPropertyChanged("Region");
            }
        }

        public IModel Model
        {
            get { return _model; }
            set
            {
                if (value == _model) return;
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Reads and writes go through the classifier's Version. With no classifier the getter
        /// returns null and the setter does nothing.
        /// </summary>
        public IVersion Version
        {
            get
            {
                if (_classifier == null) return null;
                return _classifier.Version;
            }
            set
            {
                if(_classifier != null && value != _classifier.Version)
                {
                    _classifier.Version = value;
                    OnPropertyChanged("Version");
                }
            }
        }

        public IEnum Language { get; set; }

        #endregion

        /// <summary>
        /// The scope argument is not used. The enums are wrapped as Mode and Region, and the method
        /// always returns true.
        /// </summary>
        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
        {
            Mode = new Mode(mode);
            Region = new Region(region);
            return true;
        }

        /// <summary>
        /// Pushes the owner down to every concrete Parameter, every FileMenu and every cached slot
        /// serializer. Parameters of other IParameter types keep their own owner.
        /// </summary>
        public object Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;
                foreach (var par in Parameters.OfType<Parameter>())
                    par.Owner = value;
                foreach (var menu in Menus.OfType<FileMenu>())
                    menu.Owner = value;
                foreach (var option in this._slotCache )
                    option.Value.Owner = value;
            }
        }

        /// <summary>
        /// Always reports a valid configuration.
        /// </summary>
        public ConfigurationState ConfigurationState
        {
            get { return Devices.ConfigurationState.ConfigurationValid; }
        }

        public event ConfigurationStateChanged ConfigurationStateChanged;

        #endregion

        #endregion

        #endregion

        #region IDeviceParameterAccessor

        /// <summary>
        /// Resolves through the menu accessor, so a parameter added without a refresh (for example
        /// by SetValue) may not be found here until UpdateAccessors runs.
        /// </summary>
        public IParameter this[int menuNumber, int parameterNumber]
        {
            get
            {
                var menu = _menuAccessor[menuNumber];
                if (menu == null)
                    return null;
                else
                    return menu[parameterNumber];
            }
        }

        /// <summary>
        /// Exposes the live list rather than a snapshot.
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get { return _parameters; }
        }

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            var menu = _menuAccessor.Menu(menuNumber);
            if (menu == null)
                return null;
            else
                return menu.Parameter(parameterNumber);
        }

        /// <summary>
        /// Searching is not supported by this parameter file.
        /// </summary>
        /// <param name="searchString">The string to search for.</param>
        /// <exception cref="NotSupportedException"></exception>
        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Retrieving a parameter by name is not supported by this parameter file.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <exception cref="NotSupportedException"></exception>
        public IParameter Parameter(string parameterName)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IMenuAccessor

        /// <summary>
        /// Menu lookups all delegate to the menu accessor built over _parameters.
        /// </summary>
        public IEnumerable<int> MenuNumbers
        {
            get { return _menuAccessor.MenuNumbers; }
        }

        public IMenu this[int menuNumber]
        {
            get { return _menuAccessor[menuNumber]; }
        }

        public IEnumerable<string> MenuNames
        {
            get { return _menuAccessor.MenuNames; }
        }

        public IMenu this[string menuName]
        {
            get { return _menuAccessor[menuName]; }
        }

        public IEnumerable<IMenu> Menus
        {
            get { return _menuAccessor.Menus; }
        }

        public IMenu Menu(int menuNumber)
        {
            return _menuAccessor.Menu(menuNumber);
        }

        /// <summary>
        /// Retrieves a menu from the file
        /// </summary>
        /// <param name="menuName">Name of the menu.</param>
        /// <returns>The IMenu, or null if not found</returns>
        public IMenu Menu(string menuName)
        {
            return _menuAccessor.Menu(menuName);
        }

        #endregion

        #region IFileSlotData support

        /// <summary>
        /// Zero for drive, or a slot number if an option
        /// </summary>
        public int SlotNumber
        {
            get { return _slot; }
            set { _slot = value; }
        }
        #endregion

        #region IPropertyCollection

        public bool HasProperty(string name)
        {
            return _properties.ContainsKey(name);
        }

        public IEnumerable<PropertyItem> PropertyCollection
        {
            get { return _properties.Values; }
        }

        /// <summary>
        /// A missing name throws KeyNotFoundException; use GetPropertyValue with a default to avoid
        /// it.
        /// </summary>
        public PropertyItem GetProperty(string name)
        {
            if (_properties.ContainsKey(name))
                return _properties[name];
            else
                throw new KeyNotFoundException();
        }

        public string GetPropertyValue(string name)
        {
            if (_properties.ContainsKey(name))
                return _properties[name].Value;
            else
                throw new KeyNotFoundException();
        }

        public string GetPropertyValue(string name, string defaultValue)
        {
            if (!_properties.ContainsKey(name))
                return defaultValue;

            return _properties[name].Value;
        }

        /// <summary>
        /// Replaces any property with the same name and marks the file modified, even when the
        /// value is unchanged.
        /// </summary>
        public void SetProperty(PropertyItem value)
        {
            _properties[value.Name] = value;
            SetModified();
        }

        public void SetProperty(string name, string value)
        {
            _properties[name] = new PropertyItem(name, value);
            SetModified();
        }

        public void SetProperty(string name, string value, bool persistent)
        {
            _properties[name] = new PropertyItem(name, value, persistent);
            SetModified();
        }

        /// <summary>
        /// Marks the file modified only when a property was actually removed.
        /// </summary>
        public bool RemoveProperty(string name)
        {
            if (_properties.Remove(name))
            {
                SetModified();
                return true;
            }
            return false;
        }

        public void RemoveAllProperties()
        {
            if (_properties.Count > 0)
            {
                _properties.Clear();
                SetModified();
            }
        }

        #endregion

        #region IValueProvider Support

        /// <summary>
        /// Converts parameter keys to menu/number keys and reuses the number-based SetValues.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            var dict = parametersAndValues.ToDictionary(kvp => new ParameterNumber(kvp.Key.MenuNumber, kvp.Key.Number), kvp => kvp.Value);
            return SetValues(dict);
        }

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            var list = new List<ParameterNumber>();

            foreach (var item in parameters)
            {
                list.Add(new ParameterNumber(item.MenuNumber, item.Number));
            }

            return GetValues(list);
        }

        /// <summary>
        /// RequestValuesComplete fires after the request, even when there was no subscriber and the
        /// result is false.
        /// </summary>
        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            var list = new List<ParameterNumber>();

            foreach (var item in parameters)
            {
                list.Add(new ParameterNumber(item.MenuNumber, item.Number));
            }

            var result = RequestValues(list);
            RaiseRequestValuesComplete();

            return result;
        }

        private void RaiseRequestValuesComplete()
        {
            if (_requestValuesComplete != null)
                _requestValuesComplete();
        }

        public event RequestValuesEvent RequestValuesComplete
        {
            add { _requestValuesComplete += value; }
            remove { _requestValuesComplete -= value; }
        }

        #endregion

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Suppressed while loading. The handler is copied to a local so a concurrent unsubscribe
        /// cannot null it between the check and the call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (_loading)
                return;

            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
