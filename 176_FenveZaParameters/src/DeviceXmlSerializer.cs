using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Menus;
using FenveZa.Parameters.Helpers;
using FenveZa.Parameters.Strings;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using FenveZa.PropertyCollection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Class to serialize a CTDevice or CTOption to Xml and deserialize it back.
    /// </summary>
    public partial class DeviceXmlSerializer : IFileSlotData, IFileValueProvider, IValueProvider, IDeviceConfiguration, IParameters, IDeviceParameterAccessor, IMenuAccessor, IParameterBlockValues, IModifiableParameterSet, IPropertyCollection, INotifyPropertyChanged
    {
        // top level node for the drive
        private const string DriveElementName = "drive";

        // top level node for an option
        private const string OptionElementName = "option";

        // parameters node
        private const string ParametersElementName = @"parameters";

        // parameter element
        private const string ParameterElementName = @"parameter";

        // menu definition node
        private const string MenusElementName = @"menus";

        // menu definition
        private const string MenuElementName = @"menu";

        // schema attribute name
        private const string SchemaAttributeName = @"schema";

        // configuration node
        private const string ConfigurationElementName = @"Configuration";

        // mode
        private const string ModeElementName = @"Mode";

        // region
        private const string RegionElementName = @"Region";

        // connection node
        private const string ConnectionElementName = @"Connection";

        // connection address
        private const string AddressAttributeName = @"Address";

        // connection port
        private const string PortAttributeName = @"Port";

        // connection baud rate
        private const string BaudRateAttributeName = @"Baudrate";

        // display name
        private const string DisplayNameAttributeName = @"name";

        // serial number
        private const string SerialNumberAttributeName = @"serialnumber";

        // firmware
        private const string FirmwareAttributeName = @"firmware";

        // slot number
        private const string SlotAttributeName = @"slot";

        // properties element
        private const string PropertiesElementName = @"Properties";

        // property element
        private const string PropertyElementName = @"Property";

        // name attribute
        private const string PropertyNameAttributeName = @"Name";

        // no-clone attribute
        private const string PropertyNoCloneAttributeName = @"NoClone";

        // caption attribute
        private const string CaptionAttributeName = @"Caption";

        // accessor for the menus

        private MenuAccessor _menuAccessor;

        // accessor for the parameters

        private ParameterAccessor _parAccessor;

        // parameters

        private readonly List<IParameter> _parameters = new List<IParameter>();

        // slot cache

        private readonly Dictionary<int, DeviceXmlSerializer> _slotCache = new Dictionary<int, DeviceXmlSerializer>();

        // device node

        private XElement _deviceNode;

        // slot number

        private int _slot;

        // device properties, if we need to save them into the file

        private readonly Dictionary<string, PropertyItem> _properties = new Dictionary<string, PropertyItem>();

        // device classifier

        private IClassifier _classifier;

        // origin

        private DeviceType _deviceType;

        // minimum schema version
        private const int MinSchemaVersion = 1;

        // maximum schema version
        private const int MaxSchemaVersion = 1;

        // schema version for this file
        private const int SchemaVersion = 1;

        // request done event
        private RequestValuesEvent _requestValuesComplete;

        // loading object

        private bool _loading;

        // modified flag

        protected bool _modified;

        // serialisation options

        private ParameterSerialisationOptions _parameterSerialisationOptions;

        // parent file

        private IParameterFile _parentParameterFile;

        // finish constructor

        protected DeviceXmlSerializer(DeviceXmlSerializer parent)
        {
            // persistence options

            if (parent == null)
            {
                // Without a parent, value statements are excluded and the clonable flag is
                // ignored. These are the same flags as the default of the constructor that takes
                // an IDevice.
                _parameterSerialisationOptions = ParameterSerialisationOptions.ExcludeValueStatements
                                                 | ParameterSerialisationOptions.IgnoreClonable;
            }
            else
            {
                // A child, such as an option inside a drive, takes its options and the menu zero
                // setting from its parent, so a slot is written the same way as its drive.
                _parameterSerialisationOptions = parent.ParameterSerialisationOptions;
                IncludeMenuZero = parent.IncludeMenuZero;
            }

            // parent file

            _parentParameterFile = parent as IParameterFile;
            // The raw-values flag is only taken from a parent that is also an IParameterFile.
            // Otherwise it keeps its default until ReadInParameters finds a "rawvalues" attribute.
            if (_parentParameterFile != null) ParameterValuesAreRaw = _parentParameterFile.ValuesAreRaw;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DeviceXmlSerializer(DeviceXmlSerializer parent, DeviceType type, int slot = 0)
            : this(parent)
        {
            // default data
            _deviceType = type;

            // create the node
            if (type == DeviceType.Drive)
            {
                // Every root node carries the schema attribute, which CheckSchemaVersion compares
                // against the range MinSchemaVersion..MaxSchemaVersion (1..1).
                _deviceNode = new XElement(DriveElementName, new XAttribute(SchemaAttributeName, SchemaVersion));
            }
            else
            {
                // Anything that is not a drive is written as an option element. The slot attribute
                // is what SaveToXml, GetOption and RemoveOptionInternal match on.
                _deviceNode = new XElement(OptionElementName, new XAttribute(SchemaAttributeName, SchemaVersion), new XAttribute(SlotAttributeName, slot));
                _slot = slot;
            }

            // The accessors are built over the still-empty parameter list, so menu and parameter
            // lookups return null rather than failing.
            CreateAccessors();
        }

        /// <summary>
        /// Alternative constructor that takes an XML node.
        /// </summary>
        public DeviceXmlSerializer(DeviceXmlSerializer parent, XElement deviceNode)
            : this(parent)
        {
            // LoadFromXml clears everything set up by the base constructor except the
            // serialisation options and the menu zero flag.
            LoadFromXml(deviceNode);
        }

        /// <summary>
        /// Alternative constructor that takes a device.
        /// </summary>
        public DeviceXmlSerializer(IDevice device, int slot, ParameterSerialisationOptions options = ParameterSerialisationOptions.IgnoreClonable | ParameterSerialisationOptions.ExcludeValueStatements)
        {
            // options

            ParameterSerialisationOptions = options;
            // The slot must be set before SerializeDevice, because it writes the option node's
            // slot attribute from _slot.
            _slot = slot;

            // serialize it

            SerializeDevice(device, true);
        }

        /// <summary>
        /// Number of options.
        /// </summary>
        public int NumberOfOptions
        {
            get
            {
                // Before anything has been saved or loaded there is no node, so the count is 0.
                if (_deviceNode == null) return 0;
                return _deviceNode.Elements(OptionElementName).Count();
            }
        }

        /// <summary>
        /// Get option item node.
        /// </summary>
        public XElement DeviceNode => _deviceNode;

        #region Settings

        /// <summary>
        /// Menu 0 is included in output.
        /// </summary>
        public bool IncludeMenuZero
        {
            get { return _includeMenuZero; }
            set
            {
                if (value != _includeMenuZero)
                {
                    _includeMenuZero = value;
                    OnPropertyChanged("IncludeMenuZero");
                }
            }
        }
        private bool _includeMenuZero;

        /// <summary>
        /// Parameter serialisation options.
        /// </summary>
        public ParameterSerialisationOptions ParameterSerialisationOptions
        {
            get { return _parameterSerialisationOptions; }
            set
            {
                // Returning early on an unchanged value avoids walking the slot cache for nothing.
                if (_parameterSerialisationOptions == value) return;
                _parameterSerialisationOptions = value;
                // Cached slot serializers follow the drive's options, so a later SaveToXml writes
                // drive and options the same way.
                foreach (var kvp in _slotCache) kvp.Value.ParameterSerialisationOptions = value;
            }
        }

        /// <summary>
        /// Parameter values are raw.
        /// </summary>
        public bool ParameterValuesAreRaw { get; set; }

#endregion

        /// <summary>
        /// Serialize a drive or option.
        /// </summary>
        public XElement SerializeDevice(IDevice device, bool includeOptions, bool differenceFromDefaultOnly = false)
        {
            if (device == null) throw new ArgumentNullException("device");

            // Serialising always starts from an empty state, so parameters, properties and cached
            // options from an earlier load are not carried over.
            ClearAllData();

            // node and type

            if (device.Classifier.DeviceType == DeviceType.Drive)
            {
                _deviceNode = new XElement(DriveElementName, new XAttribute(SchemaAttributeName, SchemaVersion));
            }
            else if (device.Classifier.DeviceType == DeviceType.Option)
            {
                _deviceNode = new XElement(OptionElementName, new XAttribute(SchemaAttributeName, SchemaVersion), new XAttribute(SlotAttributeName, _slot));
                includeOptions = false;     // options do not come from an option
            }
            else throw new ArgumentException(SR.UnableToSerializeDeviceException, "device");

            // Stored before SaveToXml, which uses Type to rebuild the node if it is ever null.
            _deviceType = device.Classifier.DeviceType;

#pragma warning disable 612

            // setup

            Classifier = device.Classifier;     // must specify classifier before model for serialisation
            Mode = device.Mode;
            Region = device.Region;             // set region before model
            Model = device.Model;
            DisplayName = device.DisplayName;
            SerialNumber = device.SerialNumber;
            FirmwareVersion = device.FirmwareVersion;

#pragma warning restore 612

            // add the parameters and menus

            AddParametersInternal(device.Menus, true, differenceFromDefaultOnly);

            // Re-queries the menu accessor so that the Menus used by ResetModifiedByUser in
            // SaveToXml reflect the parameters just added.
            UpdateAccessors();

            if (includeOptions && _deviceType == DeviceType.Drive)
            {
                foreach (var option in device.Slots)
                {
                    // Empty slots are skipped. A slot already in the cache is overwritten by its
                    // number.
                    if (option.Device != null)
                        _slotCache[option.Number] = new DeviceXmlSerializer(option.Device, option.Number, _parameterSerialisationOptions);
                }
            }

            // save the data to the node

            SaveToXml(includeOptions);

            // done

            return _deviceNode;
        }

        /// <summary>
        /// Remove all data.
        /// </summary>
        internal void ClearAllData()
        {
            // Clear only rebuilds the accessors when there were parameters, which is why
            // CreateAccessors is called again below.
            Clear();
            Classifier = null;
            Model = null;
            Region = null;
            Language = null;
            FirmwareVersion = 0;
            CommsAddress = null;
            // 19200 matches the default used when a Connection element has no Baudrate attribute.
            CommsBaudRate = 19200;
            DisplayName = "";
            _deviceNode = null;
            _slotCache.Clear();
            _properties.Clear();
            CreateAccessors();
            // The setters above call SetModified, so the flag must be reset last or a cleared
            // serializer would report itself modified.
            _modified = false;
        }

        /// <summary>
        /// Serialises the parameters back into the node.
        /// </summary>
        public void SaveToXml(bool includeOptions = true, bool parametersInNumericalOrder = true)
        {
            // The node is null after ClearAllData or when nothing has been loaded, so it is
            // rebuilt from Type and SlotNumber.
            if (_deviceNode == null)
            {
                if (Type == DeviceType.Drive)
                {
                    _deviceNode = new XElement(DriveElementName, new XAttribute(SchemaAttributeName, SchemaVersion));
                }
                else
                {
                    _deviceNode = new XElement(OptionElementName, new XAttribute(SchemaAttributeName, SchemaVersion), new XAttribute(SlotAttributeName, SlotNumber));
                }
            }

            // insert/replace the configuration

            WriteConfigurationData();

            // write out any properties

            WriteOutProperties();

            // Parameters are written after the configuration and properties. Each part replaces
            // its own child element, so an existing node is updated in place.
            WriteOutParameters(parametersInNumericalOrder, ParameterSerialisationOptions);

            // options

            if (includeOptions)
            {
                // The query is deferred, so each lookup in the loop sees the option elements as
                // they are after earlier replacements.
                var options = _deviceNode.Elements(OptionElementName);

                foreach (var kvp in _slotCache)
                {
                    // check the node is there

                    int nSlot = kvp.Key;
                    var option = options.Where(el => (string)(el.Attribute(SlotAttributeName)) == nSlot.ToString()).FirstOrDefault();

                    // if no option then remove node

                    if (kvp.Value.Classifier == null)
                    {
                        // A cached slot with no classifier marks an emptied slot, so its element
                        // is dropped from the drive node.
                        if (option != null) option.Remove();
                    }
                    else
                    {
                        // Options are never nested, so a slot is saved without options of its own.
                        kvp.Value.SaveToXml(false, parametersInNumericalOrder);

                        // Replacing keeps the option at its existing position in the drive node.
                        // New slots are appended at the end.
                        if (option != null) option.ReplaceWith(kvp.Value.DeviceNode);
                        else _deviceNode.Add(kvp.Value.DeviceNode);
                    }
                }
            }

            // A completed save counts as unmodified, for this serializer and for each of its
            // menus.
            ResetModifiedByUser();
        }

        /// <summary>
        /// Load from XML file.
        /// </summary>
        public void LoadFromXml(XElement deviceNode)
        {
            // _loading is set before ClearAllData, so the setters it calls neither raise
            // PropertyChanged nor set the modified flag.
            if (deviceNode == null) throw new ArgumentNullException("deviceNode");

            // find root node and type

            _loading = true;

            ClearAllData();

            if (deviceNode.Name == DriveElementName)
            {
                _deviceType = DeviceType.Drive;
            }
            else if (deviceNode.Name == OptionElementName)
            {
                _deviceType = DeviceType.Option;
            }
            else throw new ArgumentException(SR.RootNodeNotRecognised, "deviceNode");

            // The given element itself is kept, not a copy, so a later SaveToXml writes its
            // changes back into the caller's document.
            _deviceNode = deviceNode;

            // configuration

            ParseConfigurationData();

            // parameters definition

            ReadInParameters();

            // read in any properties

            ReadInProperties();

            // menus

            InitialiseMenuAccessorAndReadMenus();

            // initialise accessors

            _parAccessor = new ParameterAccessor(_parameters);

            // Accessors and menus must exist before loading ends, because events and modified
            // tracking resume after this point.
            _loading = false;
            _modified = false;
        }

        /// <summary>
        /// Get configuration data.
        /// </summary>
        private void ParseConfigurationData()
        {
            // the classifier

            _classifier = ObjectSerializeHelper.DeserializeClassifierNode(_deviceNode);

            // The element name decides the device type, whatever the classifier node holds. The
            // cast needs the deserialised object to be the concrete Classifier.
            if (_classifier != null)
                ((Classifier)_classifier).DeviceType = _deviceType;     // for backwards compatibility

            // other device info

            DisplayName = XmlHelper.GetAttributeValue(_deviceNode, DisplayNameAttributeName, "");
            // Missing attributes give an empty name, serial 0, firmware 0 and slot 0. Save leaves
            // out a serial or firmware of 0 and an empty name, so these round-trip.
            SerialNumber = XmlHelper.GetAttributeValueAsUnsignedLong(_deviceNode, SerialNumberAttributeName, 0);
            FirmwareVersion = XmlHelper.GetAttributeValueAsInt(_deviceNode, FirmwareAttributeName, 0);
            _slot = XmlHelper.GetAttributeValueAsInt(_deviceNode, SlotAttributeName, 0);

            // configuration

            XElement configNode = _deviceNode.Element(ConfigurationElementName);
            if (configNode != null)
            {
                string name;
                long value;

                // mode

                XElement modeNode = configNode.Element(ModeElementName);
                // A mode or region is only set when its node parses to a name and a value.
                // Otherwise the value cleared by ClearAllData stays.
                if (modeNode != null && modeNode.ElementToNameValue(out name, out value))
                {
                    Mode mode = new Mode(name, value);

                    string caption;
                    if (modeNode.TryGetAttributeValue(CaptionAttributeName, out caption))
                    {
                        mode.Caption = caption;
                    }

                    Mode = mode;
                }

                // region

                XElement regionNode = configNode.Element(RegionElementName);
                if (regionNode != null && regionNode.ElementToNameValue(out name, out value))
                {
                    Region region = new Region(name, value);

                    string caption;
                    if (regionNode.TryGetAttributeValue(CaptionAttributeName, out caption))
                    {
                        region.Caption = caption;
                    }

                    Region = region;
                }

                // model

                Model = ObjectSerializeHelper.DeserializeModelNode(configNode);
            }

            // connection

            XElement connectionNode = _deviceNode.Element(ConnectionElementName);
            if (connectionNode != null)
            {
                string address = XmlHelper.GetAttributeValue(connectionNode, AddressAttributeName, "");
                int port = XmlHelper.GetAttributeValueAsInt(connectionNode, PortAttributeName, 1);
                // Uses the slot read just above, so the slot attribute must be parsed before the
                // connection. The port defaults to 1.
                CommsAddress = new CommsAddress(address, _slot, port);

                CommsBaudRate = XmlHelper.GetAttributeValueAsInt(connectionNode, BaudRateAttributeName, 19200);
            }
        }

        /// <summary>
        /// Read in the parameters
        /// </summary>
        private void ReadInParameters()
        {
            //  definition of the parameters

            XElement parametersNode = _deviceNode.Element(ParametersElementName);
            // When the attribute is absent, the current value is kept, which may have come from
            // the parent file.
            if (parametersNode != null)
            {
                // see if raw file
                ParameterValuesAreRaw = parametersNode.GetAttributeValueAsBool("rawvalues", ParameterValuesAreRaw);

                // go through each parameter

                var parameters = from p in parametersNode.Elements(ParameterElementName)
                                 select ParameterSerializer.FromXml(p) into param
                                 where param != null
                                 select param;
                // Elements that ParameterSerializer cannot turn into a parameter are dropped
                // without error.
                foreach (var p in parameters)
                    _parameters.Add(p);
            }
        }

        /// <summary>
        /// Create the menu accessor and read in the menu data from the file.
        /// </summary>
        private void InitialiseMenuAccessorAndReadMenus()
        {
            // menu accessor

            _menuAccessor = new MenuAccessor(_parameters);

            // read in optional menus

            XElement menus = _deviceNode.Element(MenusElementName);
            if (menus != null)
            {
                foreach (XElement m in menus.Elements(MenuElementName))
                {
                    // node

                    int num = m.GetAttributeValueAsInt("num", -1);
                    // A menu element with no "num" attribute, or a negative one, is ignored.
                    if (num < 0) continue;

                    string caption = m.GetAttributeValue("caption", "");
                    string keypad = m.GetAttributeValue("keypad", "");
                    string name = m.GetAttributeValue(DisplayNameAttributeName, "");
                    string subType = m.GetAttributeValue("subtype", "");

                    // A menu definition can create a menu even if the file holds no parameters for
                    // it.
                    Menu menuDef = _menuAccessor.GetOrCreateMenu(num);

                    // set the attributes

                    if (!string.IsNullOrEmpty(caption)) menuDef.Caption = caption;
                    if (!string.IsNullOrEmpty(keypad)) menuDef.Keypad = keypad;
                    if (!string.IsNullOrEmpty(name)) menuDef.Name = name;
                    if (!string.IsNullOrEmpty(subType))
                    {
                        MenuSubType type;
                        // Subtype names are matched case-insensitively. An unknown name leaves the
                        // type unchanged.
                        if (System.Enum.TryParse(subType, true, out type))
                        {
                            menuDef.Type = type;
                        }
                    }

                    // Absent version and crc read as 0, and userCustomised as false.
                    menuDef.Version = m.GetAttributeValueAsInt("version", 0);
                    menuDef.CRC = m.GetAttributeValueAsUInt("crc", 0);
                    menuDef.IsUserCustomised = m.GetAttributeValueAsBool("userCustomised", false);
                    // by definition, user customised menus must be customisable
                    if (menuDef.IsUserCustomised)
                    {
                        menuDef.IsCustomisable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Read the properties
        /// </summary>
        private void ReadInProperties()
        {
            // read in set properties

            XElement properties = _deviceNode.Element(PropertiesElementName);
            if (properties != null)
            {
                // Every child element is read, whatever its name. Items with no Name are skipped.
                // Loaded properties are always persistent, so they are written back on save.
                var items = from pi in properties.Elements()
                            let name = XmlHelper.GetAttributeValue(pi, PropertyNameAttributeName, null)
                            let noclone = XmlHelper.GetAttributeValueAsBool(pi, PropertyNoCloneAttributeName)
                            where !string.IsNullOrEmpty(name)
                            select new PropertyItem(name, pi.Value, true, noclone);

                foreach (var item in items)
                {
                    // Dictionary.Add throws ArgumentException if two items share the same Name.
                    _properties.Add(item.Name, item);
                }
            }
        }

        /// <summary>
        /// Write out the configuration.
        /// </summary>
        private void WriteConfigurationData()
        {
            // write out classifier

            XElement classifier = ObjectSerializeHelper.SerializeClassifierNode(_classifier);
            // With no classifier, nothing is written, and any classifier element already in the
            // node is left as it is.
            if (classifier != null)
            {
                // add
                _deviceNode.AddOrReplaceElement(classifier, excludeIfEmpty: true);
            }

            // write out name etc.

            _deviceNode.SetAttributeValue(DisplayNameAttributeName, DisplayName != "" ? DisplayName : null);
            // Passing null to SetAttributeValue removes the attribute, so a serial or firmware of
            // 0 is absent from the file rather than written as "0".
            _deviceNode.SetAttributeValue(SerialNumberAttributeName, SerialNumber > 0 ? SerialNumber.ToString(CultureInfo.InvariantCulture) : null);
            _deviceNode.SetAttributeValue(FirmwareAttributeName, FirmwareVersion > 0 ? FirmwareVersion.ToString(CultureInfo.InvariantCulture) : null);

            // configuration node

            XElement configNode = _deviceNode.GetOrCreateChildElement(ConfigurationElementName);

            // mode

            XElement modeNode = XmlHelper.EnumToElement(ModeElementName, Mode);
            // The caption attribute is only added when one is set, matching the optional read in
            // ParseConfigurationData.
            if (Mode?.Caption != null)
            {
                XmlHelper.SetAttributeValue(modeNode, CaptionAttributeName, Mode.Caption);
            }

            XmlHelper.AddOrReplaceElement(configNode, ModeElementName, modeNode);

            // region and model

            if (_classifier != null && _classifier.DeviceType == DeviceType.Drive)
            {
                // region

                XElement regionNode = XmlHelper.EnumToElement(RegionElementName, Region);
                if (Region?.Caption != null)
                {
                    XmlHelper.SetAttributeValue(regionNode, CaptionAttributeName, Region.Caption);
                }

                XmlHelper.AddOrReplaceElement(configNode, RegionElementName, regionNode);

                // model

                if (Model != null)
                {
                    XElement modelNode = ObjectSerializeHelper.SerializeModelNode(Model);
                    XmlHelper.AddOrReplaceElement(configNode, modelNode, true);
                }
            }

            // remove node if empty

            if (configNode.IsEmpty) configNode.Remove();

            // write out the connection commands

            if (CommsAddress != null && CommsAddress.IsValid)
            {
                XElement connectionNode = _deviceNode.GetOrCreateChildElement(ConnectionElementName);

                connectionNode.SetAttributeValue(AddressAttributeName, CommsAddress.Address);
                // The port is only written for a serial address with a positive COM port.
                // Otherwise the attribute is removed.
                connectionNode.SetAttributeValue(PortAttributeName, !CommsAddress.IsIPAddress && CommsAddress.ComPort > 0
                                                                            ? CommsAddress.ComPort.ToString(CultureInfo.InvariantCulture)
                                                                            : null);
                // The baud rate applies only to serial links. For an IP address, any Baudrate
                // attribute already there stays.
                if (!CommsAddress.IsIPAddress)
                {
                    connectionNode.SetAttributeValue(BaudRateAttributeName, CommsBaudRate);
                }

                // bump the version level

                switch (CommsAddress.Protocol)
                {
                    // Any protocol not listed throws. By then the Connection attributes above have
                    // already been written into the node.
                    default:
                        throw new ParameterFileVersionException(CommsAddress.Protocol, "Parameter file version not defined for current comms protocol");
                    case DriveProtocol.CTANSI:
                        UpdateFileVersion(ParameterFileVersion.V4); break;
                    case DriveProtocol.CTv2:
                        UpdateFileVersion(ParameterFileVersion.V5); break;
                    case DriveProtocol.SMv1:
                        UpdateFileVersion(ParameterFileVersion.V3); break;
                    case DriveProtocol.SMv2:
                        UpdateFileVersion(ParameterFileVersion.V6); break;
                }
            }
            else
            {
                // No valid address means no Connection element in the output.
                XmlHelper.RemoveElement(_deviceNode, ConnectionElementName);
            }
        }

        /// <summary>
        /// Write out the parameters in the new format
        /// </summary>
        private void WriteOutParameters(bool inOrder, ParameterSerialisationOptions serializeOptions)
        {
            // create the serialized output

            XElement parametersNode = new XElement(ParametersElementName);
            // Both elements are built fresh on each save and then swapped in, so entries removed
            // from memory disappear from the file.
            XElement menusNode = new XElement(MenusElementName);

            // raw values

            if (ParameterValuesAreRaw || (_parentParameterFile != null && ParameterValuesAreRaw != _parentParameterFile.ValuesAreRaw))
            {
                // The attribute is written when values are raw, or when they differ from the
                // parent file. A false then still overrides a raw parent.
                parametersNode.Add(new XAttribute("rawvalues", ParameterValuesAreRaw));
            }

            // get the menus used

            var usedMenus = new Dictionary<int, IMenu>();

            // we may want to sort the parameters first

            if (inOrder) _parameters.Sort(new ParameterComparer());

            // go through the list of parameters

            int lastMenu = -1;
            bool usedMenuZeroUserCustomised = false;
            foreach (var par in _parameters)
            {
                // new menu number?

                if (par.MenuNumber != lastMenu)
                {
                    lastMenu = par.MenuNumber;

                    // Each menu is registered once, from the first parameter seen for it.
                    // Parameters without a parent menu give no menu definition.
                    if (!usedMenus.ContainsKey(lastMenu) && par.ParentMenu != null)
                    {
                        usedMenus.Add(lastMenu, par.ParentMenu);
                        // Passed to ToXml for every parameter. It changes only when a menu is
                        // registered for the first time.
                        usedMenuZeroUserCustomised = par.ParentMenu.IsUserCustomised;
                    }
                }

                // write out the parameter

                if (IncludeMenuZero || par.MenuNumber != 0)
                {
                    // ForceInclude is added to the local options only and is not stored back in
                    // ParameterSerialisationOptions.
                    serializeOptions |= ParameterSerialisationOptions.ForceInclude;
                    parametersNode.Add(ParameterSerializer.ToXml(par, serializeOptions, false, usedMenuZeroUserCustomised));
                }
            }

            // add to the node

            _deviceNode.AddOrReplaceElement(parametersNode);

            // go through the menus used
            var writeAllFields = (serializeOptions & ParameterSerialisationOptions.WriteAllMenuFields) != 0;
            // True only when all menu fields are requested without ForceIncludeMenuFields.
            var onlyForNonCustomisableOrNonUserCustomisedMenus = writeAllFields && (serializeOptions & ParameterSerialisationOptions.ForceIncludeMenuFields) == 0;
            var alwaysIncludeCrcAndVersion = (serializeOptions & ParameterSerialisationOptions.WriteMenuCrcAndVersion) != 0;
            foreach (var kvp in usedMenus)
            {
                var includeMenuFields = writeAllFields;
                // && binds before ||: the result is onlyForNonCustomisable... ||
                // (alwaysIncludeCrcAndVersion && IsUserCustomised). For example, with only
                // WriteMenuCrcAndVersion set, it holds just for user-customised menus.
                var formExtendingScenario = onlyForNonCustomisableOrNonUserCustomisedMenus || alwaysIncludeCrcAndVersion && kvp.Value.IsUserCustomised;
                XElement menuNode = new XElement(MenuElementName, new XAttribute("num", kvp.Key));
                var menu = kvp.Value;

                if (menu.Property(CaptionAttributeName) != null)
                {
                    // The caption is written when the scenario above holds or the caption was
                    // overridden. Writing it forces the remaining fields out as well.
                    if (formExtendingScenario || menu.Property(CaptionAttributeName).Overridden)
                    {
                        menuNode.Add(new XAttribute("caption", kvp.Value.Caption));
                        includeMenuFields = true;
                    }
                }

                if (menu.Property("Keypad") != null)
                {
                    if (formExtendingScenario || menu.Property("Keypad").Overridden)
                    {
                        menuNode.Add(new XAttribute("keypad", kvp.Value.Keypad));
                        includeMenuFields = true;
                    }
                }

                // A menu with nothing to write gets no element, so a file with no custom menus has
                // no menus node.
                if (includeMenuFields)
                {
                    if (kvp.Value.Name != null)
                        menuNode.Add(new XAttribute("name", kvp.Value.Name));

                    menuNode.Add(new XAttribute("subtype", kvp.Value.Type));

                    // crc and version are written only with userCustomised. Loading turns that
                    // flag into IsCustomisable as well.
                    if (kvp.Value.IsUserCustomised)
                    {
                        menuNode.Add(new XAttribute("userCustomised", true));
                        menuNode.Add(new XAttribute("crc", kvp.Value.CRC));
                        menuNode.Add(new XAttribute("version", kvp.Value.Version));
                    }

                    menusNode.Add(menuNode);
                }
            }

            // write out menu definitions

            if (menusNode.HasElements) _deviceNode.AddOrReplaceElement(menusNode); // add definitions to the file
            else _deviceNode.Element(MenusElementName)?.Remove();
        }

        /// <summary>
        /// Write out any properties
        /// </summary>
        private void WriteOutProperties()
        {
            // Only persistent properties are saved. Those set through SetProperty(name, value)
            // exist in memory only.
            var propByName = _properties.Where(p => p.Value.Persistent).ToList();

            // No persistent properties means no Properties element, even if one was loaded.
            if (propByName.Count == 0)
            {
                _deviceNode.Element(PropertiesElementName)?.Remove();
            }
            else
            {
                XElement props = new XElement(PropertiesElementName);

                foreach (var prop in propByName)
                {
                    if (prop.Value.Value != null)
                    {
                        // Null values are skipped, so the Properties element can end up empty.
                        // CDATA keeps the value text as written.
                        props.Add(new XElement(PropertyElementName,
                                               new XAttribute(PropertyNameAttributeName, prop.Key),
                                               new XAttribute(PropertyNoCloneAttributeName, prop.Value.NoClone),
                                               new XCData(prop.Value.Value)
                                  )
                        );
                    }
                }

                _deviceNode.AddOrReplaceElement(props);
            }
        }

        /// <summary>
        /// Update the file version if necessary.
        /// </summary>
        /// <param name="requiredVersion"></param>
        private void UpdateFileVersion(ParameterFileVersion requiredVersion)
        {
            // The version is stamped on the document root, not on this node. The node must
            // therefore belong to an XDocument, and for an option the root is the drive's
            // document.
            XElement root = _deviceNode.Document.Root;

            int newVersion = (int)requiredVersion;

            int currentVersion = XmlHelper.GetAttributeValueAsInt(root, "version", -1);
            // The attribute is only rewritten when the number differs from the current one.
            if (newVersion != currentVersion) root.SetAttributeValue("version", newVersion.ToString());
        }

        #region Additions and Removals

        public void AddParameter(IParameter parameter)
        {
            if (parameter == null) throw new ArgumentNullException(ParameterElementName);

            // An entry is identified by menu and parameter number. For an existing entry, only the
            // value and an overridden caption are copied.
            var existing = _parAccessor.Parameter(parameter.MenuNumber, parameter.Number);

            if (existing != null)
            {
                // overwrite the values, but nothing else

                existing.Value = parameter.Value;

                // The caption can only be set on the concrete Parameter type. Other
                // implementations get just the value.
                if (existing is Parameter _)
                {
                    var prop = parameter.Property(CaptionAttributeName);
                    if (prop != null && prop.Overridden)
                        ((Parameter)existing).Caption = parameter.Caption;
                }
            }
            else
            {
                // The parameter is stored as a new Parameter built from the one passed, not the
                // instance itself.
                var newParameter = AddParameterInternal(parameter, false);

                // While loading, accessors and listeners are not updated. LoadFromXml builds the
                // accessors at the end instead.
                if (!_loading)
                {
                    SetModified();
                    UpdateAccessors();
                    RaiseParameterAdded(newParameter);
                }
            }
        }

        /// <summary>
        /// Add a parameter.
        /// </summary>
        /// <param name="menu">The menu number.</param>
        /// <param name="parameter">The parameter number.</param>
        /// <param name="value">The parameter value.</param>
        public void AddParameter(int menu, int parameter, PValue value)
        {
            var existing = _parAccessor[menu, parameter];
            if (existing != null)
            {
                existing.Value = value;
            }
            else
            {
                // New parameters take the current Owner so they match those set through the Owner
                // setter.
                Parameter p = new Parameter(menu, parameter, value)
                    {
                        Owner = Owner
                    };
                _parameters.Add(p);

                if (!_loading)
                {
                    SetModified();
                    UpdateAccessors();
                    RaiseParameterAdded(p);
                }
            }
        }

        /// <summary>
        /// Add an enumerable of parameters.
        /// </summary>
        public void AddParameters(IEnumerable<IParameter> parameters)
        {
            List<Parameter> addedParameters = new List<Parameter>();

            foreach (var newPar in parameters)
            {
                var existing = _parAccessor[newPar.MenuNumber, newPar.Number];
                if (existing != null)
                {
                    existing.Value = newPar.Value;
                    if (existing is Parameter _)
                    {
                        var prop = newPar.Property(CaptionAttributeName);
                        if (prop != null && prop.Overridden)
                            ((Parameter)existing).Caption = newPar.Caption;
                    }
                }
                else
                {
                    // The additions are collected so that listeners get one event and the
                    // accessors one requery for the whole batch.
                    addedParameters.Add(AddParameterInternal(newPar, false));
                }
            }

            // No event is raised when every parameter already existed and only values were
            // overwritten.
            if (!_loading && addedParameters.Count > 0)
            {
                SetModified();
                UpdateAccessors();
                RaiseParametersAdded(addedParameters, addedParameters.Count);
            }
        }

        /// <summary>
        /// Remove a param.
        /// </summary>
        public void RemoveParameter(IParameter parameter)
        {
            RemoveParameter(parameter.MenuNumber, parameter.Number);
        }

        /// <summary>
        /// Remove a parameter.
        /// </summary>
        public void RemoveParameter(int menu, int parameter)
        {
            IParameter par = _parAccessor[menu, parameter];
            if (par != null)
            {
                // The event is raised after the accessors are updated, so handlers see the menu
                // without the parameter.
                SetModified();
                _parameters.Remove(par);
                UpdateAccessors();
                RaiseParameterRemoved(par);
            }
        }

        /// <summary>
        /// Event called when parameter added.
        /// </summary>
        public event EventHandler<ParameterAddedArgs> ParameterAdded;
        private void RaiseParameterAdded(IParameter par)
        {
            if (ParameterAdded != null)
                ParameterAdded(this, new ParameterAddedArgs(par));
        }

        private void RaiseParametersAdded(IEnumerable<IParameter> pars, int count)
        {
            if (ParameterAdded != null)
                ParameterAdded(this, new ParameterAddedArgs(pars, count));
        }

        /// <summary>
        /// Event called when parameter removed.
        /// </summary>
        public event EventHandler<ParameterRemovedArgs> ParameterRemoved;
        private void RaiseParameterRemoved(IParameter par)
        {
            if (ParameterRemoved != null)
                ParameterRemoved(this, new ParameterRemovedArgs(par));
        }

        /// <summary>
        /// Add item without raising updates.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="dontSetModifiedFlag">Option not to set the modified flag.</param>
        /// <returns>The added parameter.</returns>
        internal Parameter AddParameterInternal(IParameter parameter, bool dontSetModifiedFlag, bool useDefaultValueIfStatusNotOk = false)
        {
            Parameter par = new Parameter(parameter, dontSetModifiedFlag, useDefaultValueIfStatusNotOk);
            _parameters.Add(par);

            // The modified flag is set here whatever dontSetModifiedFlag says. That argument only
            // reaches the Parameter constructor.
            SetModified();
            return par;
        }

        /// <summary>
        /// Add parameters without updates.
        /// </summary>
        /// <param name="menus">The menus.</param>
        /// <param name="dontSetModifiedFlag">Option not to set modified flag.</param>
        /// <param name="dfdOnly">Parameters which don't have default or have a default different from the current value</param>
        private void AddParametersInternal(IEnumerable<IMenu> menus, bool dontSetModifiedFlag, bool dfdOnly)
        {
            foreach (var m in menus)
            {
                // With dfdOnly, only parameters that are cloneable and writeable, and that either
                // have no default or have a value different from it, are kept. Otherwise every parameter
                // of the menu is taken.
                var parsOfMenu = from p in m.Parameters
                                 where dfdOnly == false || (p.Cloneable && p.Writeable && (p.NoDefault || p.Value != p.Default))
                                 select p;

                foreach (var p in parsOfMenu) AddParameterInternal(p, dontSetModifiedFlag);
            }
        }

        protected void SetModified()
        {
            // Setters run during load and do not count as user changes.
            if (!_loading) _modified = true;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Accessor objects over the parameters.
        /// </summary>
        private void CreateAccessors()
        {
            // menu accessor

            _menuAccessor = new MenuAccessor(_parameters);

            // parameter accessor

            _parAccessor = new ParameterAccessor(_parameters);
        }

        /// <summary>
        /// Update the accessor objects over the parameters.
        /// </summary>
        internal void UpdateAccessors()
        {
            // Only the menu accessor is re-queried. The parameter accessor keeps its instance.
            _menuAccessor.Requery(_parameters);
        }

        /// <summary>
        /// Get an option representation.
        /// </summary>
        protected DeviceXmlSerializer GetOption(int slotNumber, bool create = false)
        {
            // Only a drive has options. For an option, this always returns null.
            if (_deviceType == DeviceType.Drive)
            {
                DeviceXmlSerializer slotFile;
                if (_slotCache.TryGetValue(slotNumber, out slotFile))
                {
                    // have in the slot cache, use it

                    return _slotCache[slotNumber];
                }
                else
                {
                    // get from the file, add if not found

                    XElement opt = _deviceNode.Elements(OptionElementName).Where(el => (string)el.Attribute(SlotAttributeName) == slotNumber.ToString(CultureInfo.InvariantCulture)).FirstOrDefault();
                    // The lookup compares the slot attribute text with the invariant-culture slot
                    // number, so the attribute must hold a plain integer.
                    if (opt == null & create)
                    {
                        // A created option element has only a slot attribute. The new serializer
                        // loads it as an option with default values.
                        opt = new XElement(OptionElementName, new XAttribute(SlotAttributeName, slotNumber));
                        _deviceNode.Add(opt);
                    }

                    // cache it

                    if (opt != null)
                    {
                        // Passing this as parent gives the option the drive's serialisation
                        // options and menu zero setting.
                        slotFile = new DeviceXmlSerializer(this, opt);
                        _slotCache[slotNumber] = slotFile;
                        return slotFile;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Remove option from file.
        /// </summary>
        internal void RemoveOptionInternal(int slot)
        {
            // Removed from both the cache and the node, so a later SaveToXml does not write it
            // back.
            _slotCache.Remove(slot);

            XElement optionElem = _deviceNode.Elements(OptionElementName).FirstOrDefault(e => (string)e.Attribute(SlotAttributeName) == slot.ToString());
            if (optionElem != null) optionElem.Remove();
        }

        /// <summary>
        /// Check XML schema version number.
        /// </summary>
        private bool CheckSchemaVersion()
        {
            // A missing schema attribute reads as 0 and fails, since the range is 1 to 1.
            int version = XmlHelper.GetAttributeValueAsInt(_deviceNode, SchemaAttributeName, 0);
            return version >= MinSchemaVersion && version <= MaxSchemaVersion;
        }

        /// <summary>
        /// State of the value provider.
        /// </summary>
        public bool State
        {
            get
            {
                // state of the parameters, and no loading in progress

                return (_parameters != null && _loading == false);
            }
        }

        /// <summary>
        /// Get a parameter value by menu and parameter number
        /// </summary>
        public PValue GetValue(int menuNumber, int parameterNumber)
        {
            // An unknown parameter gives a default PValue with Timeout status instead of throwing.
            ValueStatus status = ValueStatus.Timeout;
            PValue val = new PValue();

            var par = _parameters.Where(p => p.MenuNumber == menuNumber && p.Number == parameterNumber).FirstOrDefault();
            if (par != null)
            {
                status = ValueStatus.Ok;
                val = par.Value;
            }

            // done

            val.Status = status;
            return val;
        }

        /// <summary>
        /// Get a list of values of an enumerable of parameters.
        /// </summary>
        public ValueList GetValues(IEnumerable<ParameterNumber> parameters)
        {
            if (parameters == null) throw new NullReferenceException("parameters");

            // The list status is Ok even when some entries carry Timeout.
            ValueList vals = new ValueList(ValueStatus.Ok);

            foreach (var p in parameters)
            {
                vals.Add(GetValue(p.Menu, p.Parameter));
            }

            return vals;
        }

        /// <summary>
        /// Request a new value for a parameter.
        /// </summary>
        public bool RequestValue(int menuNumber, int parameterNumber)
        {
            // Answers synchronously from stored values. Returns false only when nobody has
            // subscribed.
            if (ParameterValueReturn != null)
            {
                ParameterValueReturn(menuNumber, parameterNumber, GetValue(menuNumber, parameterNumber));
                return true;
            }

            return false;
        }

        public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value)
        {
            Parameter par;

            // A missing parameter is created rather than rejected, so this always returns Ok.
            var existing = _parameters.Where(p => p.MenuNumber == menuNumber && p.Number == parameterNumber).FirstOrDefault();
            if (existing != null)
            {
                existing.Value = value;
            }
            else
            {
                // add a new parameter

                par = new Parameter(menuNumber, parameterNumber)
                    {
                        Value = value,
                        Owner = Owner
                    };

                _parameters.Add(par);
                SetModified();
                RaiseParameterAdded(par);     // we want this to be done
            }

            return ValueStatus.Ok;
        }

        /// <summary>
        /// Get value from slot.
        /// </summary>
        public IValueProvider GetSlotValueProvider(int slotNumber)
        {
            // get the slot option

            return GetOption(slotNumber, true);
        }

        /// <summary>
        /// This event is raised when an asynchronous request has completed.
        /// </summary>
        public event ParameterValueRequest ParameterValueReturn;

        public event ParameterValuesRequest ParameterValuesReturn;

        /// <summary>
        /// Set many values.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues)
        {
            List<ValueStatus> stats = new List<ValueStatus>();

            foreach (var kvp in parametersAndValues)
            {
                // get menu

                int menu = kvp.Key.Menu;
                int parameterNumber = kvp.Key.Parameter;

                var existing = _parameters.Where(p => p.MenuNumber == menu && p.Number == parameterNumber).FirstOrDefault();
                if (existing != null)
                {
                    existing.Value = kvp.Value;
                }
                else
                {
                    // add a new parameter

                    Parameter p = new Parameter(menu, parameterNumber)
                        {
                            Value = kvp.Value,
                            Owner = Owner
                        };

                    _parameters.Add(p);
                    RaiseParameterAdded(p);		// we want this to be done
                }

                stats.Add(ValueStatus.Ok);
            }

            return new ValueStatusList(ValueStatus.Ok, stats);
        }

        /// <summary>
        /// Request a list of values.
        /// </summary>
        public bool RequestValues(IEnumerable<ParameterNumber> parameters)
        {
            // event not assigned

            if (ParameterValuesReturn == null) return false;

            // build the response

            Dictionary<ParameterNumber, PValue> resp = parameters.ToDictionary(p => p, p => GetValue(p.Menu, p.Parameter));
            ParameterValuesReturn(resp);
            return true;
        }

        #endregion

        #region Device Implementation

        /// <summary>
        /// Get and set device classifier.
        /// </summary>
        public IClassifier Classifier
        {
            get { return _classifier; }
            set
            {
                // Assigning null always counts as a change and raises the event, even when the
                // classifier is already null. An equal non-null classifier is ignored.
                if (value == null || _classifier == null || !_classifier.Equals(value))
                {
                    _classifier = value;
                    SetModified();
                    OnPropertyChanged("Classifier");
                }
            }
        }

        /// <summary>
        /// Get and set serial communications address.
        /// </summary>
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
        private CommsAddress _commsAddress;

        /// <summary>
        /// The communication baud rate.
        /// </summary>
        public int CommsBaudRate { get; set; }

        /// <summary>
        /// Get and set serial number.
        /// </summary>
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
        private ulong _serialNumber;

        /// <summary>
        /// Get and set device description.
        /// </summary>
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
        private string _displayName;

        /// <summary>
        /// Get and set device firmware version (in numerical variant).
        /// </summary>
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
        private int _firmwareVersion;

        /// <summary>
        /// Set oldstyle model string.
        /// </summary>
        public void SetModelString(string model, long value, int multiplier)
        {
            // The Model setter does not set the modified flag, so it is set here.
            Model = new Model(model, value, multiplier);
            SetModified();
        }

        /// <summary>
        /// Clear the configuration.
        /// </summary>
        public void Clear()
        {
            // Clearing an empty list neither rebuilds the accessors nor marks the file modified.
            if (_parameters.Count > 0)
            {
                _parameters.Clear();
                CreateAccessors();
                SetModified();
            }
        }

        /// <summary>
        /// Add parameters of a menu.
        /// </summary>
        public void AddMenu(IMenu menu)
        {
            // The menu's existing parameters are removed first, raising one removal event each.
            // Adding then replaces the menu instead of merging into it.
            ClearMenu(menu.Number);
            AddParametersInternal(new[] { menu }, true, false);
            UpdateAccessors();

            // The event carries the source menu's parameters, not the copies stored here.
            RaiseParametersAdded(menu.Parameters, menu.Parameters.Count());
        }

        /// <summary>
        /// Clear parameters of a menu.
        /// </summary>
        public void ClearMenu(int menuNumber)
        {
            // ToList takes a snapshot, because RemoveParameter removes from _parameters during the
            // loop.
            foreach (var p in _parameters.Where(p => p.MenuNumber == menuNumber).ToList())
            {
                RemoveParameter(p);
            }
        }

        /// <summary>
        /// Flags that the file has been modified by the user
        /// </summary>
        public virtual bool IsModifiedByUser
        {
            get
            {
                // Either the serializer's own flag or any menu's flag marks the whole file as
                // modified.
                if (_modified) return true;

                foreach (IMenu m in Menus)
                {
                    if (m.IsModifiedByUser) return true;
                }

                return false;
            }
        }

        public virtual void ResetModifiedByUser()
        {
            _modified = false;
            foreach (var m in this.Menus) m.ResetModifiedByUser();
        }

        /// <summary>
        /// Origin.
        /// </summary>
        public DeviceType Type
        {
            get { return _deviceType; }
        }

        /// <summary>
        /// Get and set device mode.
        /// </summary>
        public IMode Mode
        {
            get { return _mode; }
            set
            {
                if (value != _mode)
                {
                    _mode = value;
                    // The event name is the constant's value, which is also the property name.
                    // Changing the constant changes the event name.
                    OnPropertyChanged(ModeElementName);
                }
            }
        }
        private IMode _mode;


        /// <summary>
        /// Get and set region.
        /// </summary>
        public IRegion Region
        {
            get { return _region; }
            set
            {
                if (value != _region)
                {
                    _region = value;
                    OnPropertyChanged(RegionElementName);
                }
            }
        }
        private IRegion _region;

        /// <summary>
        /// Get and set model.
        /// </summary>
        public IModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                if (value != _model)
                {
                    _model = value;
                    OnPropertyChanged("Model");
                }
            }
        }
        private IModel _model;


        /// <summary>
        /// Get version.
        /// </summary>
        public IVersion Version
        {
            get
            {
                return _classifier == null ? null : _classifier.Version;
            }
            set
            {
                // Without a classifier the value is dropped. Mode, region, model and version
                // changes notify listeners but do not set the modified flag.
                if (_classifier != null && value != _classifier.Version)
                {
                    _classifier.Version = value;
                    OnPropertyChanged("Version");
                }
            }
        }

        /// <summary>
        /// Get language, not supported.
        /// </summary>
        public IEnum Language { get; set; }

        /// <summary>
        /// Set mode and region.
        /// </summary>
        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
        {
            // create new mode and region

            Mode = new Mode(mode);
            Region = new Region(region);
            // Always reports success.
            return true;
        }

        /// <summary>
        /// Optional reference to an external object.
        /// </summary>
        public object Owner
        {
            get { return _owner; }
            set
            {
                // Only options already in the slot cache get the owner. Options cached later by
                // GetOption do not.
                _owner = value;

                // assign the owner to any parameters and menus

                foreach (var p in Parameters.OfType<Parameter>()) p.Owner = value;
                foreach (var m in Menus.OfType<Menu>()) m.Owner = value;

                // assign to options

                foreach (var kvp in _slotCache) kvp.Value.Owner = value;
            }
        }
        private object _owner;

        /// <summary>
        /// Get device configuration state.
        /// </summary>
        public ConfigurationState ConfigurationState { get { return ConfigurationState.Complete; } }

        /// <summary>
        /// Event notifies configuration state change.
        /// </summary>
        public event ConfigurationStateChanged ConfigurationStateChanged;

        /// <summary>
        /// Get a parameter by menu and parameter number.
        /// </summary>
        public IParameter this[int menuNumber, int parameterNumber]
        {
            get
            {
                // Lookup goes through the menu accessor, so it reflects the parameters as of the
                // last requery.
                IMenu md = _menuAccessor[menuNumber];
                if (md == null) return null;
                return ((IMenuParameterAccessor)md)[parameterNumber];
            }
        }

        /// <summary>
        /// Get and enumerate parameters.
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Get a parameter from a menu and parameter number.
        /// </summary>
        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            IMenu md = _menuAccessor.Menu(menuNumber);
            if (md == null) return null;
            return md.Parameter(parameterNumber);
        }

        /// <summary>
        /// Does not apply - name searchable parameters.
        /// </summary>
        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does not apply - named parameters.
        /// </summary>
        public IParameter Parameter(string parameterName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<int> MenuNumbers
        {
            get { return _menuAccessor.MenuNumbers; }
        }

        /// <summary>
        /// Get a menu accessed via its number
        /// </summary>
        public IMenu this[int menuNumber]
        {
            get { return _menuAccessor[menuNumber]; }
        }

        /// <summary>
        /// Get menu names in order of menu name.
        /// </summary>
        public IEnumerable<string> MenuNames
        {
            get { return _menuAccessor.MenuNames; }
        }

        /// <summary>
        /// Get menu accessed via its name.
        /// </summary>
        public IMenu this[string menuName]
        {
            get { return _menuAccessor[menuName]; }
        }

        /// <summary>
        /// Enumerates the menus in sequence of menu number
        /// </summary>
        public IEnumerable<IMenu> Menus
        {
            get { return _menuAccessor.Menus; }
        }

        /// <summary>
        /// Get menu accessed via its number
        /// </summary>
        public IMenu Menu(int menuNumber)
        {
            return _menuAccessor.Menu(menuNumber);
        }

        /// <summary>
        /// Get menu accessed via its name
        /// </summary>
        public IMenu Menu(string menuName)
        {
            return _menuAccessor.Menu(menuName);
        }

        public int SlotNumber
        {
            get { return _slot; }
            set { _slot = value; }
        }

        /// <summary>
        /// Check if we have a property.
        /// </summary>
        public bool HasProperty(string name)
        {
            return _properties.ContainsKey(name);
        }

        /// <summary>
        /// Get all properties.
        /// </summary>
        public IEnumerable<PropertyItem> PropertyCollection
        {
            get { return _properties.Values; }
        }

        public PropertyItem GetProperty(string name)
        {
            // Unlike GetPropertyValue(name, defaultValue), this throws KeyNotFoundException for an
            // unknown name.
            if (_properties.ContainsKey(name))
            {
                return _properties[name];
            }
            else throw new KeyNotFoundException();
        }

        /// <summary>
        /// Get a named property.
        /// </summary>
        public string GetPropertyValue(string name)
        {
            if (_properties.ContainsKey(name))
            {
                return _properties[name].Value;
            }
            else throw new KeyNotFoundException();
        }

        public string GetPropertyValue(string name, string defaultValue)
        {
            if (_properties.ContainsKey(name))
            {
                return _properties[name].Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Set a property.
        /// </summary>
        public void SetProperty(PropertyItem value)
        {
            // Replaces any property with the same name.
            _properties[value.Name] = value;
            SetModified();
        }

        /// <summary>
        /// Set a non-persistent property.
        /// </summary>
        public void SetProperty(string name, string value)
        {
            // Non-persistent properties are held in memory but never written by
            // WriteOutProperties.
            _properties[name] = new PropertyItem(name, value, false, false);
            SetModified();
        }

        /// <summary>
        /// Set a stored property.
        /// </summary>
        public void SetProperty(string name, string value, bool persistent)
        {
            _properties[name] = new PropertyItem(name, value, persistent, false);
            SetModified();
        }

        /// <summary>
        /// Remove a property.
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
        /// <summary>
        /// Remove all properties.
        /// </summary>
        public void RemoveAllProperties()
        {
            if (_properties.Count > 0)
            {
                _properties.Clear();
                SetModified();
            }
        }

        /// <summary>
        /// Set the values of an enumerable of parameters.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            // ToDictionary throws ArgumentException if two parameters share a menu and parameter
            // number.
            var parAndValues = parametersAndValues.ToDictionary(kvp => new ParameterNumber(kvp.Key.MenuNumber, kvp.Key.Number), kvp => kvp.Value);
            return SetValues(parAndValues);
        }

        /// <summary>
        /// Get the values of an enumerable of parameters.
        /// </summary>
        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            List<ParameterNumber> pNums = new List<ParameterNumber>();

            // get the parameter numbers

            foreach (var par in parameters)
            {
                pNums.Add(new ParameterNumber(par.MenuNumber, par.Number));
            }

            // run request

            return GetValues(pNums);
        }

        /// <summary>
        /// Request new values for an enumerable of parameters.
        /// </summary>
        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            // build in format required...

            List<ParameterNumber> pNums = new List<ParameterNumber>();
            foreach (var par in parameters)
            {
                pNums.Add(new ParameterNumber(par.MenuNumber, par.Number));
            }

            // get
            bool retVal = RequestValues(pNums);

            // notify
            RaiseRequestValuesComplete();
            return retVal;
        }

        /// <summary>
        /// Raise the request values completed event.
        /// </summary>
        private void RaiseRequestValuesComplete()
        {
            if (_requestValuesComplete != null) _requestValuesComplete();
        }

        /// <summary>
        /// Request values completed event.
        /// </summary>
        public event RequestValuesEvent RequestValuesComplete
        {
            add { _requestValuesComplete += value; }
            remove { _requestValuesComplete -= value; }
        }
#pragma warning disable 169

        #endregion

        /// <summary>
        /// Interface for INotify.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify helper class.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // No change notifications during load, so listeners see the loaded state only once
            // LoadFromXml returns.
            if (_loading)
            {
                return;
            }

            // The local copy keeps the check and the call on the same delegate if a handler
            // unsubscribes in between.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
