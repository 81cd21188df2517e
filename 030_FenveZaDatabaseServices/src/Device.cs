/*
 * Parses a device definition XML element into the objects the library models. An instance holds a
 * classifier, its property list and its mnemonic names, which Load fills from a document obtained
 * through the database file cache. Each static loader reads one top-level section, such as Slots,
 * Models, Menus or ParamMaps, into a new list or dictionary, so callers can run them in any order
 * on the same document. A missing section yields an empty collection. A keyed entry that lacks its
 * Name or Value attribute throws DeviceServicesException, except in the binding scan used for
 * versions below 4.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Represents a product type. Holds metadata about a product type. Models the behaviour of real devices.
    /// </summary>
    [DataContract]
    public class Device
    {
        // fields
        [DataMember]
        internal Classifier Classifier;
        /// <summary>
        /// Top-level Property entries of the definition, rebuilt from scratch on each Load.
        /// </summary>
        [DataMember]
        internal List<Property> Properties;
        /// <summary>
        /// Name attribute values of the Mnemonic entries, in document order; entries without a Name
        /// are skipped, whereas LoadMnemonics throws on them.
        /// </summary>
        [DataMember]
        internal List<string> MnemonicNames;

        /// <summary>
        /// The classifier is stored as given; both lists start empty and stay so until Load runs.
        /// </summary>
        internal Device(Classifier classifier)
        {
            this.Classifier = classifier;
            Properties = new List<Property>();
            MnemonicNames = new List<string>();
        }

        #region Load

        /// <summary>
        /// Each loader clears its list before reading, so calling Load again with another file
        /// leaves no entries from the previous one.
        /// </summary>
        internal void Load(string filename)
        {
            XElement document = Database.GetDocumentFromFileCache(filename);
            LoadProperties(document);
            LoadMnemonicNames(document);
        }

        private void LoadProperties(XElement document)
        {
            Properties.Clear();
            // Only direct children are read (root, then Properties, then Property); without a
            // Properties element the list stays empty.
            var elt = document.Element("Properties");
            if (elt != null)
            {
                foreach (var item in elt.Elements("Property"))
                {
                    var property = new Property();
                    property.Load(item);
                    Properties.Add(property);
                }
            }
        }

        private void LoadMnemonicNames(XElement document)
        {
            MnemonicNames.Clear();
            var mnemonicsElement = document.Element("Mnemonics");
            if (mnemonicsElement != null)
            {
                foreach (var item in mnemonicsElement.Elements("Mnemonic"))
                {
                    var name = item.Attribute("Name");
                    if (name != null)
                    {
                        MnemonicNames.Add(name.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list with one slot per Slot child of Slots, in document order; Slot.Load
        /// parses each entry, and an absent Slots element gives an empty list.
        /// </summary>
        internal static List<Slot> LoadSlots(XElement document)
        {
            var slots = new List<Slot>();
            var slotsElement = document.Element("Slots");
            if (slotsElement != null)
            {
                foreach (var item in slotsElement.Elements("Slot"))
                {
                    var slot = new Slot();
                    slot.Load(item);
                    slots.Add(slot);
                }
            }
            return slots;
        }

        /// <summary>
        /// Works like LoadSlots for MenuMaps/Menu entries, each parsed by MenuNumber.Load; the list
        /// is not keyed, so repeated entries are all kept.
        /// </summary>
        internal static List<MenuNumber> LoadMenuMappings(XElement document)
        {
            var menuNumbers = new List<MenuNumber>();
            var menuMapsElement = document.Element("MenuMaps");
            if (menuMapsElement != null)
            {
                foreach (var item in menuMapsElement.Elements("Menu"))
                {
                    var menuNumber = new MenuNumber();
                    menuNumber.Load(item);
                    menuNumbers.Add(menuNumber);
                }
            }
            return menuNumbers;
        }

        /// <summary>
        /// Keys each Mnemonics object by its Name attribute; a nameless entry throws, and a
        /// repeated name makes Dictionary.Add throw ArgumentException, so names must be unique
        /// within the section.
        /// </summary>
        internal static IDictionary<string, Mnemonics> LoadMnemonics(XElement document)
        {
            IDictionary<string, Mnemonics> result = new Dictionary<string, Mnemonics>();
            XElement mnemonicsElement = document.Element("Mnemonics");
            if (mnemonicsElement != null)
            {
                foreach (XElement item in mnemonicsElement.Elements("Mnemonic"))
                {
                    var nameAttribute = item.Attribute("Name");
                    if (nameAttribute == null)
                    {
                        throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    string name = nameAttribute.Value;

                    Mnemonics mnemonics = new Mnemonics(name);
                    mnemonics.Load(item);
                    result.Add(name, mnemonics);
                }
            }
            return result;
        }

        /// <summary>
        /// Groups are keyed by their Value attribute rather than a Name, and that same string
        /// becomes the Group's name; a repeated value throws from Dictionary.Add.
        /// </summary>
        internal static IDictionary<string, Group> LoadGroups(XElement document)
        {
            IDictionary<string, Group> result = new Dictionary<string, Group>();
            XElement groupsElement = document.Element("Groups");
            if (groupsElement != null)
            {
                foreach (XElement item in groupsElement.Elements("Group"))
                {
                    var valueAttribute = item.Attribute("Value");
                    if (valueAttribute == null)
                    {
                        throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    string value = valueAttribute.Value;

                    Group group = new Group(value);
                    group.Load(item);
                    result.Add(value, group);
                }
            }
            return result;
        }

        /// <summary>
        /// Models are keyed by the Value attribute parsed with Convert.ToInt64, so "7" and "007"
        /// both become key 7 and collide on Add. Text that is not a whole number throws
        /// FormatException, and a value outside the long range throws OverflowException.
        /// </summary>
        internal static IDictionary<long, ValueProperties> LoadModels(XElement document)
        {
            IDictionary<long, ValueProperties> result = new Dictionary<long, ValueProperties>();
            XElement modelsElement = document.Element("Models");
            if (modelsElement != null)
            {
                foreach (XElement item in modelsElement.Elements("Model"))
                {
                    var valueAttribute = item.Attribute("Value");
                    if (valueAttribute == null)
                    {
                        throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    long value = Convert.ToInt64(valueAttribute.Value);

                    ValueProperties valueProperties = new ValueProperties(value);
                    valueProperties.Load(item);
                    result.Add(value, valueProperties);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike models, modes and regions, units go into a list, so two Unit entries with the
        /// same Value both survive, in document order.
        /// </summary>
        internal static List<ValueProperties> LoadUnits(XElement document)
        {
            List<ValueProperties> result = new List<ValueProperties>();
            XElement unitsElement = document.Element("Units");
            if (unitsElement != null)
            {
                foreach (XElement item in unitsElement.Elements("Unit"))
                {
                    var valueAttribute = item.Attribute("Value");
                    if (valueAttribute == null)
                    {
                        throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }

                    ValueProperties valueProperties = new ValueProperties(Convert.ToInt64(valueAttribute.Value));
                    valueProperties.Load(item);
                    result.Add(valueProperties);
                }
            }
            return result;
        }

        /// <summary>
        /// Same rules as LoadModels for the Modes/Mode section: the key is the Value parsed as a
        /// long, and a repeated value throws.
        /// </summary>
        internal static IDictionary<long, ValueProperties> LoadModes(XElement document)
        {
            IDictionary<long, ValueProperties> result = new Dictionary<long, ValueProperties>();
            XElement modesElement = document.Element("Modes");
            if (modesElement != null)
            {
                foreach (XElement item in modesElement.Elements("Mode"))
                {
                    var valueAttribute = item.Attribute("Value");
                    if (valueAttribute == null)
                    {
                        throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    long value = Convert.ToInt64(valueAttribute.Value);

                    ValueProperties valueProperties = new ValueProperties(value);
                    valueProperties.Load(item);
                    result.Add(value, valueProperties);
                }
            }
            return result;
        }

        /// <summary>
        /// Same rules as LoadModels for the Regions/Region section: the key is the Value parsed as
        /// a long, and a repeated value throws.
        /// </summary>
        internal static IDictionary<long, ValueProperties> LoadRegions(XElement document)
        {
            IDictionary<long, ValueProperties> result = new Dictionary<long, ValueProperties>();
            XElement regionsElement = document.Element("Regions");
            if (regionsElement != null)
            {
                foreach (XElement item in regionsElement.Elements("Region"))
                {
                    var valueAttribute = item.Attribute("Value");
                    if (valueAttribute == null)
                    {
                        throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    long value = Convert.ToInt64(valueAttribute.Value);

                    ValueProperties valueProperties = new ValueProperties(value);
                    valueProperties.Load(item);
                    result.Add(value, valueProperties);
                }
            }
            return result;
        }

        /// <summary>
        /// Load all menus defined in this device's definition XML.
        /// </summary>
        /// <param name="document">
        /// Device definition XML representation.
        /// </param>
        internal static IDictionary<string, Menu> LoadMenus(XElement document)
        {
            Dictionary<string, Menu> cache = new Dictionary<string, Menu>();
            XElement menusElement = document.Element("Menus");
            if (menusElement != null)
            {
                foreach (XElement item in menusElement.Elements("Menu"))
                {
                    var nameAttribute = item.Attribute("Name");
                    if (nameAttribute == null)
                    {
                        throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    string name = nameAttribute.Value;

                    // Menu.Load fills each menu's properties, groups and parameter stubs; a
                    // repeated menu name throws from Dictionary.Add.
                    Menu menu = new Menu(name);
                    menu.Load(item);
                    cache.Add(name, menu);
                }
            }
            return cache;
        }

        /// <summary>
        /// Load all parameters of the named menu defined in this device's definition XML.
        /// </summary>
        /// <param name="document">
        /// Device definition XML representation.
        /// </param>
        internal static IDictionary<string, Parameter> LoadParameters(XElement document, string menuName)
        {
            // Scans Menu entries in document order until the first whose Name equals menuName (an
            // ordinal, case-sensitive comparison). Every menu checked before the match must have a
            // Name, or loading throws. The result is empty when no menu matches.
            IDictionary<string, Parameter> cache = new Dictionary<string, Parameter>();
            XElement menusElement = document.Element("Menus");
            if (menusElement != null)
            {
                foreach (XElement menu in menusElement.Elements("Menu"))
                {
                    XAttribute nameAttribute = menu.Attribute("Name");
                    if (nameAttribute == null)
                    {
                        throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    if (menuName == nameAttribute.Value)
                    {
                        XElement parametersElement = menu.Element("Parameters");
                        if (parametersElement == null)
                        {
                            // Stops at the first matching menu even when it has no Parameters
                            // element, so later menus with the same name are never read and the
                            // result is empty.
                            break;
                        }
                        foreach (XElement parameter in parametersElement.Elements("Parameter"))
                        {
                            XAttribute tagAttribute = parameter.Attribute("Name");
                            if (tagAttribute == null)
                            {
                                throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                            }
                            string tag = tagAttribute.Value;

                            // Each parameter is keyed by its Name and fully loaded through
                            // Parameter.Load, unlike the ParameterStub objects that Menu.Load
                            // builds; a repeated name within the menu throws.
                            Parameter item = new Parameter(tag);
                            item.Load(parameter);
                            cache.Add(tag, item);
                        }
                        break;
                    }
                }
            }
            return cache;
        }

        /// <summary>
        /// Maps parameter names to binding ids that pack the menu number into the upper 16 bits and
        /// the parameter number into the lower 16. Version 4 and later read the ParamMaps section;
        /// earlier versions scan the Binding elements nested under each menu parameter.
        /// </summary>
        internal static IDictionary<string, uint> LoadMenuParamMappings(XElement document, int version)
        {
            IDictionary<string, uint> result = new Dictionary<string, uint>();
            if (version >= 4)
            {
                XElement paramMapsElement = document.Element("ParamMaps");
                if (paramMapsElement != null)
                {
                    // Every ParamMap must carry Name, Menu and Param attributes; a missing one
                    // throws, and a repeated Name throws from Dictionary.Add.
                    foreach (XElement item in paramMapsElement.Elements("ParamMap"))
                    {
                        var nameAttribute = item.Attribute("Name");
                        if (nameAttribute == null)
                        {
                            throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                        }
                        string parameter = nameAttribute.Value;

                        var menuAttribute = item.Attribute("Menu");
                        if (menuAttribute == null)
                        {
                            throw new DeviceServicesException("Menu attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                        }
                        int menu = Convert.ToInt32(menuAttribute.Value);

                        var paramAttribute = item.Attribute("Param");
                        if (paramAttribute == null)
                        {
                            throw new DeviceServicesException("Param attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                        }
                        int param = Convert.ToInt32(paramAttribute.Value);

                        // Example: Menu="3", Param="12" gives (3 << 16) | 12 = 0x0003000C =
                        // 196620.
                        uint bindingId = ((uint)(menu << 16 | param));
                        result.Add(parameter, bindingId);
                    }
                }
            }
            else
            {
                // Descendants finds Parameter elements at any depth under Menus, so a parameter
                // listed in several menus is met several times; the ContainsKey check keeps the
                // first occurrence, and parameters without a Name are skipped.
                XElement menusElement = document.Element("Menus");
                if (menusElement != null)
                {
                    foreach (XElement parameter in menusElement.Descendants("Parameter"))
                    {
                        var nameAttribute = parameter.Attribute("Name");
                        if (nameAttribute != null)
                        {
                            string name = nameAttribute.Value;

                            if (!result.ContainsKey(name))
                            {
                                XElement propertiesElement = parameter.Element("Properties");
                                if (propertiesElement != null)
                                {
                                    // Only the first Binding under a parameter's Properties is
                                    // ever examined: every path through the loop body ends in
                                    // break, whether attributes are missing, parsing fails or an
                                    // entry is added.
                                    foreach (XElement binding in propertiesElement.Descendants("Binding"))
                                    {
                                        XAttribute menuAttribute = binding.Attribute("Menu");
                                        XAttribute paramAttribute = binding.Attribute("Parameter");
                                        if (menuAttribute == null || paramAttribute == null)
                                        {
                                            break;
                                        }
                                        // Non-numeric or out-of-range Menu or Parameter text makes
                                        // Convert.ToInt32 throw; the catch leaves that parameter
                                        // without a mapping, and the scan moves on to the next
                                        // parameter.
                                        try
                                        {
                                            int menu = Convert.ToInt32(menuAttribute.Value);
                                            int param = Convert.ToInt32(paramAttribute.Value);

                                            // A menu number of 0 adds no mapping, so that
                                            // parameter is absent from the result; otherwise, for
                                            // example, Menu="2", Parameter="5" gives 0x00020005 =
                                            // 131077.
                                            if (menu != 0)
                                            {
                                                // Lame hack to patch up 4621 V1 Product Definition
                                                if ((param == 0) && (name == "ParameterMm00")) { menu = 0xFFFF; }

                                                // For the special case above the id becomes 0xFFFF
                                                // << 16 | 0 = 0xFFFF0000 = 4294901760.
                                                uint bindingId = (((uint)menu) << 16) | ((uint)param);
                                                result.Add(name, bindingId);
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            // break out of inner Foreach to be tolerant to malformed XML
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
