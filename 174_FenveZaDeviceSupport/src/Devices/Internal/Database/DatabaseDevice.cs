/*
 * Builds device metadata from an XDB document, which is an XML tree whose top-level sections
 * (Properties, Mnemonics, Slots, MenuMaps, Groups, Models, Units, Modes, Regions, Menus,
 * ParamMaps) are each turned into a list or dictionary. The constructor fetches the cached
 * document for a version and fills the two instance lists, while the static loaders take an
 * already-loaded XElement and return a fresh collection. Every loader returns an empty collection
 * when its section element is absent. Most loaders throw DeviceServicesException when an element
 * lacks its key attribute, and the dictionary loaders throw from Dictionary.Add on a duplicate
 * key. LoadMenuParamMappings packs a menu number and a parameter number into one uint, reading a
 * different section depending on the format version.
 */
namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.Linq;
    using FenveZa.Devices;

    /// <summary>
    /// Defines a device entry in the database.
    /// </summary>
    internal record DatabaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDevice"/> class using the specified classifier.
        /// </summary>
        /// <param name="classifier">The drive classifier.</param>
        /// <param name="version">The version of the Common XDB file to load.</param>
        internal DatabaseDevice(DatabaseClassifier classifier, DatabaseVersion version)
        {
            // The classifier is stored before any XML is read. Both lists then start empty, so a
            // document without a Properties or Mnemonics section leaves them empty rather than
            // null.
            this.Classifier = classifier;
            this.Properties = new List<DatabaseProperty>(0);
            this.MnemonicNames = new List<string>(0);
            // Both instance loaders read this same cached element, so the document is fetched once
            // per constructed device.
            XElement document = Database.GetXdbFromFileCache(version);
            // Each loader replaces its list only when its own section exists, so neither depends
            // on the other having run.
            this.LoadProperties(document);
            this.LoadMnemonicNames(document);
        }

        /// <summary>
        /// Gets the database classifier.
        /// </summary>
        internal DatabaseClassifier Classifier { get; private set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        internal List<DatabaseProperty> Properties { get; private set; }

        /// <summary>
        /// Gets the mnemonic names.
        /// </summary>
        internal List<string> MnemonicNames { get; private set; }

        /// <summary>
        /// Loads the properties.
        /// </summary>
        /// <param name="document">The document.</param>
        private void LoadProperties(XElement document)
        {
            // Element returns null when there is no Properties child, and Properties then keeps
            // the empty list set by the constructor.
            XElement propertiesElement = document.Element("Properties");
            if (propertiesElement != null)
            {
                List<XElement> propertyElements = propertiesElement.Elements("Property").ToList();
                // A new list sized to the number of Property children replaces the empty default.
                this.Properties = new List<DatabaseProperty>(propertyElements.Count());
                foreach (XElement propertyElement in propertyElements)
                {
                    // One DatabaseProperty is added per Property element, in document order.
                    this.Properties.Add(DatabaseProperty.GetProperty(propertyElement, false));
                }
            }
        }

        /// <summary>
        /// Loads the mnemonic names.
        /// </summary>
        /// <param name="document">The document.</param>
        private void LoadMnemonicNames(XElement document)
        {
            // When there is no Mnemonics section, MnemonicNames stays the empty list from the
            // constructor.
            XElement mnemonicsElement = document.Element("Mnemonics");
            if (mnemonicsElement != null)
            {
                List<XElement> mnemonicElements = mnemonicsElement.Elements("Mnemonic").ToList();
                this.MnemonicNames = new List<string>(mnemonicElements.Count());
                foreach (XElement mnemonicElement in mnemonicElements)
                {
                    XAttribute nameAttribute = mnemonicElement.Attribute("Name");
                    // A Mnemonic without a Name attribute is skipped silently here, whereas
                    // LoadMnemonics throws for the same element, so the two can disagree on a
                    // malformed document.
                    if (nameAttribute != null)
                    {
                        this.MnemonicNames.Add(nameAttribute.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the slots.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The slots.</returns>
        internal static List<DatabaseSlot> LoadSlots(XElement document)
        {
            // This empty list is returned when the document has no Slots section.
            List<DatabaseSlot> slots = new List<DatabaseSlot>(0);

            XElement slotsElement = document.Element("Slots");
            if (slotsElement != null)
            {
                List<XElement> slotsElements = slotsElement.Elements("Slot").ToList();
                slots = new List<DatabaseSlot>(slotsElements.Count());
                foreach (var slotElement in slotsElements)
                {
                    // Each Slot child becomes one DatabaseSlot, in document order; no attribute is
                    // checked here.
                    slots.Add(new DatabaseSlot(slotElement));
                }
            }

            return slots;
        }

        /// <summary>
        /// Loads the menu mappings.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The menu mappings.</returns>
        internal static List<DatabaseMenuNumber> LoadMenuMappings(XElement document)
        {
            // This empty list is returned when there is no MenuMaps section; otherwise each Menu
            // child becomes one DatabaseMenuNumber in document order.
            List<DatabaseMenuNumber> menuMappings = new List<DatabaseMenuNumber>(0);

            XElement menuMapsElement = document.Element("MenuMaps");
            if (menuMapsElement != null)
            {
                List<XElement> menuElements = menuMapsElement.Elements("Menu").ToList();
                menuMappings = new List<DatabaseMenuNumber>(menuElements.Count);
                foreach (XElement menuElement in menuElements)
                {
                    menuMappings.Add(new DatabaseMenuNumber(menuElement));
                }
            }

            return menuMappings;
        }

        /// <summary>
        /// Loads the mnemonics.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>Dictionary of mnemonics with mnemonic name as key.</returns>
        internal static IDictionary<string, DatabaseMnemonics> LoadMnemonics(XElement document)
        {
            // Keys are the Name attribute values. Two Mnemonic elements with the same Name make
            // Dictionary.Add throw an ArgumentException.
            IDictionary<string, DatabaseMnemonics> mnemonics = new Dictionary<string, DatabaseMnemonics>();

            XElement mnemonicsElement = document.Element("Mnemonics");
            if (mnemonicsElement != null)
            {
                List<XElement> mnemonicElements = mnemonicsElement.Elements("Mnemonic").ToList();
                mnemonics = new Dictionary<string, DatabaseMnemonics>(mnemonicElements.Count());
                foreach (XElement mnemonicElement in mnemonicElements)
                {
                    // A missing Name stops the whole load with a DeviceServicesException instead
                    // of skipping the element.
                    XAttribute nameAttribute = mnemonicElement.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    mnemonics.Add(nameAttribute.Value, new DatabaseMnemonics(nameAttribute.Value, mnemonicElement));
                }
            }

            return mnemonics;
        }

        /// <summary>
        /// Loads the groups.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>Dictionary of groups with group value as key.</returns>
        internal static IDictionary<string, DatabaseGroup> LoadGroups(XElement document)
        {
            // Groups are keyed by the raw Value string; unlike models, modes and regions, the
            // value is not parsed as a number.
            IDictionary<string, DatabaseGroup> groups = new Dictionary<string, DatabaseGroup>(0);

            XElement groupsElement = document.Element("Groups");
            if (groupsElement != null)
            {
                List<XElement> groupElements = groupsElement.Elements("Group").ToList();
                groups = new Dictionary<string, DatabaseGroup>(groupElements.Count());
                foreach (XElement groupElement in groupElements)
                {
                    // A Group without Value aborts the load; a repeated Value makes the Add below
                    // throw.
                    XAttribute valueAttribute = groupElement.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    groups.Add(valueAttribute.Value, new DatabaseGroup(valueAttribute.Value, groupElement));
                }
            }

            return groups;
        }

        /// <summary>
        /// Loads the models.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The database values.</returns>
        internal static IDictionary<long, DatabaseValueProperties> LoadModels(XElement document)
        {
            // Models are keyed by the numeric Value, so entries with equal numbers but different
            // text, such as "7" and "07", collide on Add.
            IDictionary<long, DatabaseValueProperties> models = new Dictionary<long, DatabaseValueProperties>(0);

            XElement modelsElement = document.Element("Models");
            if (modelsElement != null)
            {
                List<XElement> modelElements = modelsElement.Elements("Model").ToList();
                models = new Dictionary<long, DatabaseValueProperties>(modelElements.Count());
                foreach (XElement modelElement in modelElements)
                {
                    XAttribute valueAttribute = modelElement.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    // Convert.ToInt64 parses the attribute text with the current culture. For
                    // example, "12" becomes 12, while non-numeric text throws FormatException and
                    // out-of-range text throws OverflowException.
                    long id = System.Convert.ToInt64(valueAttribute.Value);
                    models.Add(id, DatabaseValueProperties.GetDatabaseValue(id, modelElement, false));
                }
            }

            return models;
        }

        /// <summary>
        /// Loads the units.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="classifier">The classifier.</param>
        /// <returns>The database values.</returns>
        internal static List<DatabaseValueProperties> LoadUnits(XElement document, IClassifier classifier)
        {
            // Units are returned as a list rather than a dictionary, so repeated Value numbers are
            // all kept, in document order.
            List<DatabaseValueProperties> units = new List<DatabaseValueProperties>(0);

            XElement unitsElement = document.Element("Units");
            if (unitsElement != null)
            {
                List<XElement> unitElements = unitsElement.Elements("Unit").ToList();
                units = new List<DatabaseValueProperties>(unitElements.Count());
                foreach (XElement unitElement in unitElements)
                {
                    XAttribute valueAttribute = unitElement.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    long id = System.Convert.ToInt64(valueAttribute.Value);
                    bool generalPurposeUnit;
                    // A plugin may supply IsGeneralPurposeUnit for this classifier, and it is
                    // called once per unit with the parsed id.
                    if (DeviceSupportProvider.PluginProvider.MethodExists("IsGeneralPurposeUnit", classifier))
                    {
                        object result = DeviceSupportProvider.PluginProvider.Method("IsGeneralPurposeUnit", classifier, id, null);
                        // Only a boxed true marks the unit as general purpose; null or any
                        // non-bool result gives false.
                        generalPurposeUnit = result is bool b && b;
                    }
                    else
                    {
                        // When no plugin method exists, every unit is treated as not general
                        // purpose.
                        generalPurposeUnit = false;
                    }
                    units.Add(DatabaseValueProperties.GetDatabaseValue(id, unitElement, generalPurposeUnit));
                }
            }

            return units;
        }

        /// <summary>
        /// Loads the modes.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The database values.</returns>
        internal static IDictionary<long, DatabaseValueProperties> LoadModes(XElement document)
        {
            // Modes follow the same pattern as models: numeric key, required Value, and a throw on
            // duplicate numbers.
            IDictionary<long, DatabaseValueProperties> modes = new Dictionary<long, DatabaseValueProperties>(0);

            XElement modesElement = document.Element("Modes");
            if (modesElement != null)
            {
                List<XElement> modeElements = modesElement.Elements("Mode").ToList();
                modes = new Dictionary<long, DatabaseValueProperties>(modeElements.Count());
                foreach (XElement modeElement in modeElements)
                {
                    XAttribute valueAttribute = modeElement.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    long id = System.Convert.ToInt64(valueAttribute.Value);
                    modes.Add(id, DatabaseValueProperties.GetDatabaseValue(id, modeElement, false));
                }
            }

            return modes;
        }

        /// <summary>
        /// Loads the regions.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The database values.</returns>
        internal static IDictionary<long, DatabaseValueProperties> LoadRegions(XElement document)
        {
            // Regions follow the same pattern as models and modes.
            IDictionary<long, DatabaseValueProperties> regions = new Dictionary<long, DatabaseValueProperties>(0);

            XElement regionsElement = document.Element("Regions");
            if (regionsElement != null)
            {
                List<XElement> regionElements = regionsElement.Elements("Region").ToList();
                regions = new Dictionary<long, DatabaseValueProperties>(regionElements.Count());
                foreach (XElement regionElement in regionElements)
                {
                    XAttribute valueAttribute = regionElement.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    long id = System.Convert.ToInt64(valueAttribute.Value);
                    regions.Add(id, DatabaseValueProperties.GetDatabaseValue(id, regionElement, false));
                }
            }

            return regions;
        }

        /// <summary>
        /// Loads the menus.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The menus.</returns>
        internal static IDictionary<string, DatabaseMenu> LoadMenus(XElement document)
        {
            // Menus are keyed by their Name attribute; a duplicate name throws from Add.
            Dictionary<string, DatabaseMenu> menus = new Dictionary<string, DatabaseMenu>(0);

            XElement menuElement = document.Element("Menus");
            if (menuElement != null)
            {
                List<XElement> menuElements = menuElement.Elements("Menu").ToList();
                menus = new Dictionary<string, DatabaseMenu>(menuElements.Count());
                foreach (XElement element in menuElements)
                {
                    XAttribute nameAttribute = element.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    menus.Add(nameAttribute.Value, new DatabaseMenu(nameAttribute.Value, element));
                }
            }

            return menus;
        }

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="menuName">The name of the menu to load.</param>
        /// <returns>The parameters.</returns>
        internal static IDictionary<string, DatabaseParameter> LoadParameters(XElement document, string menuName)
        {
            // This stays empty when there is no Menus section, no menu has the requested name, or
            // the matching menu has no Parameters element.
            Dictionary<string, DatabaseParameter> parameters = new Dictionary<string, DatabaseParameter>();

            XElement menuElement = document.Element("Menus");
            if (menuElement != null)
            {
                List<XElement> menuElements = menuElement.Elements("Menu").ToList();
                foreach (XElement element in menuElements)
                {
                    // Menus before the match must all carry a Name or loading throws. Menus after
                    // the match are never reached, so a missing Name there goes unnoticed.
                    XAttribute nameAttribute = element.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                    // The comparison is ordinal and case-sensitive, and only the first menu with
                    // this name is used.
                    if (nameAttribute.Value == menuName)
                    {
                        XElement paramElement = element.Element("Parameters");
                        if (paramElement == null)
                        {
                            // A matching menu without Parameters ends the search and yields the
                            // empty dictionary, even if a later menu has the same name.
                            break;
                        }

                        foreach (XElement parameterElement in paramElement.Elements("Parameter"))
                        {
                            // The menu's name variable is reused for each parameter. Each
                            // parameter needs a Name, and duplicate parameter names throw from
                            // Add.
                            nameAttribute = parameterElement.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                            parameters.Add(nameAttribute.Value, new DatabaseParameter(nameAttribute.Value, parameterElement));
                        }

                        // The search stops after the first matching menu.
                        break;
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Loads the menu parameter mappings.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="version">The version.</param>
        /// <returns>The menu parameter mappings.</returns>
        internal static IDictionary<string, uint> LoadMenuParamMappings(XElement document, int version)
        {
            // Format version 4 and above reads the flat ParamMaps section. Older versions derive
            // the mappings from Binding elements nested under the menu parameters.
            IDictionary<string, uint> menuParamMappings = new Dictionary<string, uint>(0);
            if (version >= 4)
            {
                XElement paramMapsElement = document.Element("ParamMaps");
                if (paramMapsElement != null)
                {
                    List<XElement> parameterElements = paramMapsElement.Elements("ParamMap").ToList();
                    menuParamMappings = new Dictionary<string, uint>(parameterElements.Count);
                    foreach (XElement parameterElement in parameterElements)
                    {
                        // In this branch Name, Menu and Param are all required, and a missing one
                        // aborts the load.
                        string name = (parameterElement.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading)).Value;
                        int menuNumber = System.Convert.ToInt32((parameterElement.Attribute("Menu") ?? throw new DeviceServicesException("Menu attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading)).Value);
                        int parameterNumber = System.Convert.ToInt32((parameterElement.Attribute("Param") ?? throw new DeviceServicesException("Param attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading)).Value);
                        // The menu number fills the upper 16 bits and the parameter number the
                        // lower 16. For example, Menu=3 and Param=12 give (3 << 16) | 12 =
                        // 0x0003000C = 196620.
                        uint value = (uint)((menuNumber << 16) | parameterNumber);

                        // A repeated Name in ParamMaps throws from Add.
                        menuParamMappings.Add(name, value);
                    }
                }
            }
            else
            {
                XElement menusElement = document.Element("Menus");
                if (menusElement != null)
                {
                    // Descendants gathers Parameter elements at any depth under Menus, across
                    // every menu, in document order.
                    List<XElement> parameterElements = menusElement.Descendants("Parameter").ToList();
                    menuParamMappings = new Dictionary<string, uint>(parameterElements.Count);
                    foreach (XElement parameterElement in parameterElements)
                    {
                        XAttribute nameAttribute = parameterElement.Attribute("Name");
                        if (nameAttribute != null)
                        {
                            string name = nameAttribute.Value;
                            // The first parameter with a given name wins, and later ones are
                            // ignored, so Add in this branch cannot hit a duplicate.
                            if (!menuParamMappings.ContainsKey(name))
                            {
                                XElement propertiesElement = parameterElement.Element("Properties");
                                if (propertiesElement != null)
                                {
                                    // Every path through this loop ends in break, so only the
                                    // first Binding under the parameter's Properties is ever
                                    // examined.
                                    foreach (XElement bindingElement in propertiesElement.Descendants("Binding"))
                                    {
                                        XAttribute menuAttribute = bindingElement.Attribute("Menu");
                                        XAttribute parameterAttribute = bindingElement.Attribute("Parameter");
                                        // A first Binding lacking Menu or Parameter leaves this
                                        // parameter without a mapping.
                                        if (menuAttribute == null || parameterAttribute == null)
                                        {
                                            break;
                                        }

                                        // Unlike the version 4 branch, unparsable numbers are
                                        // swallowed here and the parameter is simply left
                                        // unmapped.
                                        try
                                        {
                                            int menu = System.Convert.ToInt32(menuAttribute.Value);
                                            int parameter = System.Convert.ToInt32(parameterAttribute.Value);
                                            // A binding whose menu is 0 produces no mapping.
                                            if (menu != 0)
                                            {
                                                // Exception for MM00 parameter
                                                if (parameter == 0 && name == "ParameterMm00")
                                                {
                                                    // The MM00 parameter is given the sentinel menu
                                                    // 0xFFFF. The packed value is then (0xFFFF << 16) |
                                                    // 0, which is negative as an int but 0xFFFF0000
                                                    // (4294901760) after the cast to uint.
                                                    menu = 0xffff;
                                                }

                                                // For example, menu 1 and parameter 5 give (1 << 16)
                                                // | 5 = 0x00010005 = 65541.
                                                menuParamMappings.Add(name, (uint)((menu << 16) | parameter));
                                            }

                                            // The first usable Binding decides the mapping, and
                                            // later Bindings are not read.
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This holds whichever branch ran, or the empty dictionary when the needed section is
            // missing.
            return menuParamMappings;
        }
    }
}
