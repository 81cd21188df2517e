namespace FenveZa.DeviceSupport.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;
    using System.Xml.Linq;

    /// <summary>
    /// Builds the keypad XML in memory and then writes it to disk. The text map and next key are
    /// instance state that is reset on each Generate call. Concurrent calls on one instance would
    /// share that state.
    /// </summary>
    public class GenerateKeypadFile
    {
        // Keypad file format version.
        private const int Version = 1;

        // XML document handle.
        private XDocument _xmlDoc;

        // Complete set of language strings used on the device.
        private readonly IDictionary<int, string> _texts = new Dictionary<int, string>();

        // Next key value to use when adding a brand new string.
        private int _nextKey;

        /// <summary>
        /// Generate a keypad file for the given device.
        /// </summary>
        /// <param name="device">Device to the process.</param>
        /// <param name="scope">Devices to include in generation of the keypad file.</param>
        /// <param name="path">Full pathname of the file to create.</param>
        internal void Generate(Device device, DeviceScope scope, string path)
        {
            // Slot databases come from the device's slots, so any scope that includes slots needs
            // a drive device.
            if ((scope == DeviceScope.All) || (scope == DeviceScope.MenuSlots))
            {
                if (device.Type != DeviceType.Drive)
                    throw new DeviceProviderException("Generate keypad file, device scope requires a drive device", System.Diagnostics.TraceEventType.Error, DeviceProviderException.EventId.Device);
            }

            // Fail before any work is done when the target is read-only. A missing file is fine
            // and is created by Save.
            if (File.Exists(path) && ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                throw new DeviceProviderException("Generate keypad file, file " + path + " is read only", System.Diagnostics.TraceEventType.Error, DeviceProviderException.EventId.Device);

            // The whole document is built before Save. An exception during generation leaves any
            // existing file untouched.
            GenerateXml(device, scope);

            Save(path);
        }

        /// <summary>
        /// Generate keypad file xml components.
        /// </summary>
        /// <param name="device">Device to process.</param>
        /// <param name="scope">Devices to include in generation of the keypad file.</param>
        private void GenerateXml(Device device, DeviceScope scope)
        {
            _xmlDoc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("FenveZa keypad file."),
                        GenerateBody(device, scope));
        }

        /// <summary>
        /// Generate keypac file body.
        /// </summary>
        /// <param name="device">Device to the process.</param>
        /// <param name="scope">Devices to include in generation of the keypad file.</param>
        /// <returns></returns>
        private XElement GenerateBody(Device device, DeviceScope scope)
        {
            // Must run before any database is generated. Help texts and tooltips take new ids from
            // _nextKey, which must already be past every device language id.
            InitialiseTexts(device);

            var body = new XElement(
                        "keypadStrings",
                        new XAttribute("Version", Version));

            var parameterDatabases = new XElement("parameterDatabases");

            if ((scope == DeviceScope.All) || (scope == DeviceScope.DeviceOnly))
                parameterDatabases.Add(GenerateDevice(device, null, 0));

            // Slot databases come after the main device database. Slots with no device are
            // skipped.
            if ((scope == DeviceScope.All) || (scope == DeviceScope.MenuSlots))
            {
                // Need to add the slot databases after the device database.
                foreach (var slot in device.Slots)
                {
                    if (slot.Device != null)
                        parameterDatabases.Add(GenerateDevice((Device)slot.Device, device, slot.Number));
                }
            }

            body.Add(parameterDatabases);

            // Added last so the language element holds every custom text allocated while the menus
            // were generated. Only the main device's language seeds it, and one language element
            // serves all databases in the file.
            body.Add(GenerateLanguage());

            return body;
        }

        /// <summary>
        /// Generate keypad file device content.
        /// </summary>
        /// <param name="device">Device to process.</param>
        /// <param name="parent">Optional parent device.</param>
        /// <param name="slotNumber">Slot number.</param>
        /// <returns>Xml element.</returns>
        private XElement GenerateDevice(Device device, Device parent, int slotNumber)
        {
            var menus = GetMenus(device, parent, slotNumber);
            var deviceHeader = GenerateDeviceHeader(device);

            deviceHeader.Add(GenerateMnemonics(device, parent, menus));
            deviceHeader.Add(GenerateModes(device, menus));
            deviceHeader.Add(GenerateMenus(parent, menus));

            return deviceHeader;
        }

        /// <summary>
        /// Generate the keypad file parameter database header content.
        /// </summary>
        /// <param name="device">Device to process.</param>
        /// <returns></returns>
        private XElement GenerateDeviceHeader(Device device)
        {
            var deviceHeader = new XElement("parameterDatabase");

            deviceHeader.Add(new XElement("deviceType", device.Type == DeviceType.Option ? "OptionModule" : "Drive"));
            deviceHeader.Add(new XElement("deviceName", device.Classifier.DeviceName));
            // An option module reports its product as productId and 0 as derivativeId. A drive
            // reports its family as productId and its product as derivativeId.
            deviceHeader.Add(new XElement("productId", device.Type == DeviceType.Option ? device.Classifier.Product.Value : device.Classifier.Family.Value));
            deviceHeader.Add(new XElement("derivativeId", device.Type == DeviceType.Option ? 0 : device.Classifier.Product.Value));
            // Defaults to 0 when the device has no KeypadFormat constant property.
            int keypadFormat = 0;
            var formatProperty = device.Property("KeypadFormat") as ConstantValueProperty;
            if(formatProperty != null)
            {
                keypadFormat = formatProperty.Value.AsInt;
            }
            deviceHeader.Add(new XElement("keypadFormat", keypadFormat));
            // Defaults to true when the device has no commonParameter0 constant property.
            bool commonParam0 = true;
            var commonProperty = device.Property("commonParameter0") as ConstantValueProperty;
            if(commonProperty != null)
            {
                commonParam0 = commonProperty.Value.AsBool;
            }
            deviceHeader.Add(new XElement("commonParameterZero", commonParam0));
            deviceHeader.Add(new XElement("productVersion", VersionFormat(device.FirmwareVersion)));
            deviceHeader.Add(new XElement("dbVersion", VersionFormat(device.Classifier.Version.Value)));
            // Both timestamps are local time in invariant-culture text. Each comes from its own
            // DateTime.Now call.
            deviceHeader.Add(new XElement("created", DateTime.Now.ToString(CultureInfo.InvariantCulture)));
            deviceHeader.Add(new XElement("modified", DateTime.Now.ToString(CultureInfo.InvariantCulture)));

            return deviceHeader;
        }

        /// <summary>
        /// Get a set of menu item to get the keypad file content from.
        /// </summary>
        /// <param name="device">Device to process.</param>
        /// <param name="parent">Optional parent device.</param>
        /// <param name="slotNumber">Slot number.</param>
        /// <returns>Set if menu items.</returns>
        private IDictionary<int, IMenu> GetMenus(Device device, Device parent, int slotNumber)
        {
            var result = new Dictionary<int, IMenu>();

            // Slot number 0 means the main device database. Any other number builds a slot
            // database: the option device's own menus plus the parent's slot menus for that slot.
            if (slotNumber != 0)
            {
                // Generating slot database so copy normal menus.
                int maxNumber = 0;
                foreach (IMenu menu in device.Menus)
                {
                    // Dictionary.Add throws if two menus share a number.
                    result.Add(menu.Number, menu);

                    if (menu.Number > maxNumber)
                        maxNumber = menu.Number;
                }

                if (parent != null)
                {
                    // Now take the slot menus that relate to the given slot.
                    foreach (IMenu menu in parent.Menus)
                    {
                        if (menu.SlotNumber == slotNumber)
                        {
                            // Only Slot and WpSlot menus for this slot are appended. They are
                            // renumbered after the highest device menu number. For example, device
                            // menus 0, 1 and 15 give the next two slot menus the keys 16 and 17.
                            if ((menu.Type == MenuSubType.Slot) || (menu.Type == MenuSubType.WpSlot))
                                result.Add(++maxNumber, menu);
                        }
                    }
                }
            }
            else
            {
                // Just a devices parameters that are not related to a slot - use a single containter.
                foreach (IMenu menu in device.Menus)
                {
                    result.Add(menu.Number, menu);
                }
            }

            return result;
        }

        /// <summary>
        /// Generate maps that use the mnemonic definitions.
        /// </summary>
        /// <param name="device">Device to process.</param>
        /// <param name="parent">Optional parent device.</param>
        /// <param name="menus">Set of menus to process.</param>
        /// <returns>Xml element.</returns>
        private XElement GenerateMnemonics(Device device, Device parent, IDictionary<int, IMenu> menus)
        {
            List<string> added = new List<string>();
            var mnemonics = new XElement("mnemonics");

            foreach (var n in menus.Keys)
            {
                var menu = menus[n];

                // Menu 0 never contributes mnemonics. When there is no parent (the main device
                // database), menus that belong to a slot are skipped too. GenerateParameters
                // applies the same filter.
                if (menu == null || menu.Number == 0 || (parent == null && menu.SlotNumber != 0))
                {
                    continue;
                }

                foreach (var parameter in menu.Parameters)
                {
                    if (!parameter.Visible || !parameter.Mnemonic)
                        continue;

                    var valueProperty = parameter.Property("Value") as ValueProperty;
                    if (valueProperty == null) continue;

                    // Each mnemonic map is written once per database, however many parameters use
                    // it.
                    if (added.Contains(valueProperty.MnemonicName))
                        continue;

                    var map = device.Mnemonics(valueProperty.MnemonicName);
                    if (map != null)
                    {
                        var xmap = new XElement("mnemonic", new XAttribute("name", valueProperty.MnemonicName));

                        var xitems = new XElement("items");
                        foreach (var v in map.MnemonicList)
                        {
                            var item = map.Mnemonic(v);
                            var caption = item.Property("Caption") as TranslatableStringProperty;
                            var toolTip = item.Property("ToolTip") as TranslatableStringProperty;
                            // An id of 0 refers to the empty string reserved at key 0 of the text
                            // map.
                            var xitem = new XElement("item",
                                    new XAttribute("value", v),
                                    new XAttribute("captionId", caption != null ? caption.Id : (long)0),
                                    new XAttribute("tooltipId", toolTip != null ? toolTip.Id : (long)0));
                            xitems.Add(xitem);
                        }

                        xmap.Add(xitems);
                        mnemonics.Add(xmap);
                    }

                    // Recorded even when the device has no such map, so a missing map is looked up
                    // only once.
                    added.Add(valueProperty.MnemonicName);
                }
            }

            return mnemonics;
        }

        /// <summary>
        /// Generate custom mode definitions.
        /// </summary>
        /// <remarks>The keypad mode is always set to empty string.  The modes tree always contains the device mode (defaults to STD for NV Media Card or Comms modules.).</remarks>
        /// <param name="device">Device to process.</param>
        /// <param name="menus">Set of menus to process.</param>
        /// <returns>Xml element.</returns>
        private XElement GenerateModes(Device device, IDictionary<int, IMenu> menus)
        {
            var modes = new XElement("modes");

            // There is one mode, taken from the device. Every menu, including menu 0 and the
            // renumbered slot menus, appears in its menu map under its dictionary key.
            var mode = new XElement("mode",
                        new XAttribute("name", device.Mode.Name),
                        new XAttribute("value", device.Mode.Value));

            var menuMap = new XElement("menuMap");

            foreach (var n in menus.Keys)
            {
                var menu = menus[n];

                    if (menu != null)
                    {
                        // Note: Menu subtype cannot be written backing to custom device but type is and Unknown is converted to a Normal menu type.
                        var menuEntry = new XElement("menuMapEntry",
                                        new XAttribute("menuNumber", n),
                                        new XAttribute("menuName", menu.Name),
                                        new XAttribute("type", ConvertToMenuType(menu.Type)),
                                        new XAttribute("subtype", menu.Type));
                        menuMap.Add(menuEntry);
                    }
            }

            mode.Add(menuMap);

            modes.Add(mode);
            return modes;
        }

        /// <summary>
        /// Generate keypad file menu and parameter content.
        /// </summary>
        /// <param name="parent">Optional parent device.</param>
        /// <param name="menus">Set of menus to process.</param>
        /// <returns>Xml element.</returns>
        private XElement GenerateMenus(Device parent, IDictionary<int, IMenu> menus)
        {
            List<string> added = new List<string>();
            var xmenus = new XElement("menus");

            foreach (int n in menus.Keys)
            {
                var menu = menus[n];
                if(menu == null)
                {
                    continue;
                }

                // Menus with duplicate names are written once. The first one met while enumerating
                // the keys is kept.
                if(added.Contains(menu.Name))
                {
                    continue;
                }

                int keypadId = 0;
                IStringProperty menuHelpTextProperty = null;

                // The translatable form is checked first. A plain string property is used only
                // when the property is not translatable.
                if (menu.Property("Keypad") is TranslatableStringProperty)
                {
                    menuHelpTextProperty = menu.Property("Keypad") as TranslatableStringProperty;
                }
                else if (menu.Property("Keypad") is StringProperty)
                {
                    menuHelpTextProperty = menu.Property("Keypad") as StringProperty;
                }

                // Id rules: an unchanged translatable text keeps its language id. Overridden or
                // plain text that is not empty gets a new key and is stored in the text map. Empty
                // or missing text gives 0.
                if (menuHelpTextProperty != null)
                {
                    if (menuHelpTextProperty is TranslatableStringProperty)
                    {
                        if (menuHelpTextProperty.Overridden)
                        {
                            if(!string.IsNullOrEmpty(menuHelpTextProperty.Value))
                            {
                                // New keys are always above every existing key, so Add cannot hit
                                // a duplicate.
                                keypadId = _nextKey++;
                                _texts.Add(keypadId, menuHelpTextProperty.Value);
                            }
                        }
                        else
                        {
                            keypadId = ((TranslatableStringProperty)menuHelpTextProperty).Id;
                        }
                    }
                    else
                    {
                        if(!string.IsNullOrEmpty(menuHelpTextProperty.Value))
                        {
                            keypadId = _nextKey++;
                            _texts.Add(keypadId, menuHelpTextProperty.Value);
                        }
                    }
                }

                var xmenu = new XElement("menu",
                    new XAttribute("name", menu.Name),
                    new XAttribute("keypadId", keypadId));

                // A menu that is not a MenuBase gets an empty parameters element.
                xmenu.Add(GenerateParameters(parent, menu as MenuBase));

                xmenus.Add(xmenu);
                added.Add(menu.Name);
            }

            return xmenus;
        }

        /// <summary>
        /// Generate keypad file parameter content for the given menu.
        /// </summary>
        /// <param name="parent">Optional parent device.</param>
        /// <param name="menu">Menu to process.</param>
        /// <returns>Xml element.</returns>
        private XElement GenerateParameters(Device parent, IMenu menu)
        {
            var xparameters = new XElement("parameters");
            // An empty element is returned rather than null, so each menu still gets a parameters
            // child.
            if (menu == null || menu.Number == 0 || (parent == null && menu.SlotNumber != 0))
                return xparameters;

            foreach (var parameter in menu.Parameters)
            {
                if (!parameter.Visible)
                    continue;

                var xparam = new XElement("parameter",
                        new XAttribute("name", parameter.Name),
                        new XAttribute("number", parameter.Number));

                // Parameter mnemonic.
                if (parameter.Mnemonic)
                {
                    var valueProperty = parameter.Property("Value") as ValueProperty;
                    if (valueProperty != null)
                    {
                        xparam.Add(new XElement("mnemonic", valueProperty.MnemonicName));
                    }
                }

                // Parameter tooltip.
                int tooltipId = 0;
                var textProperty = parameter.Property("ToolTip") as TranslatableStringProperty;
                if (textProperty != null)
                {
                    // An overridden tooltip that is empty gives 0, not the original language id.
                    if(textProperty.Overridden)
                    {
                        if(!string.IsNullOrEmpty(textProperty.Value))
                        {
                            tooltipId = _nextKey++;
                            _texts.Add(tooltipId, textProperty.Value);
                        }
                    }
                    else
                    {
                        tooltipId = textProperty.Id;
                    }
                }
                xparam.Add(new XElement("tooltip", tooltipId));

                // Parameter modes.
                var ids = new XElement("keypadIds");
                int helpTextId = 0;

                // A numbered parameter in a user-customised menu only takes a plain string help
                // text, and always as a new key. A translatable help text there is ignored.
                if (parameter.Number > 0 && parameter.ParentMenu.IsUserCustomised) // We have a custom parameter.
                {
                     var help = parameter.Property("Keypad") as StringProperty;
                     if (help != null && !string.IsNullOrEmpty(help.Value))
                     {
                         helpTextId = _nextKey++;
                         _texts.Add(helpTextId, help.Value);
                     }
                }
                else
                {
                    IStringProperty paramHelpTextProperty = null;

                    if (parameter.Property("Keypad") is TranslatableStringProperty)
                    {
                        paramHelpTextProperty = parameter.Property("Keypad") as TranslatableStringProperty;
                    }
                    else if (parameter.Property("Keypad") is StringProperty)
                    {
                        paramHelpTextProperty = parameter.Property("Keypad") as StringProperty;
                    }

                    if (paramHelpTextProperty != null)
                    {
                        if (paramHelpTextProperty is TranslatableStringProperty)
                        {
                            if (paramHelpTextProperty.Overridden)
                            {
                                if (!string.IsNullOrEmpty(paramHelpTextProperty.Value))
                                {
                                    helpTextId = _nextKey++;
                                    _texts.Add(helpTextId, paramHelpTextProperty.Value);
                                }
                            }
                            else
                            {
                                helpTextId = ((TranslatableStringProperty)paramHelpTextProperty).Id;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(paramHelpTextProperty.Value))
                            {
                                helpTextId = _nextKey++;
                                _texts.Add(helpTextId, paramHelpTextProperty.Value);
                            }
                        }
                    }
                }

                // Each parameter gets a single entry with an empty mode name.
                var xid = new XElement("keypadId",
                            new XAttribute("mode", ""),
                            new XAttribute("id", helpTextId));
                ids.Add(xid);

                xparam.Add(ids);

                xparameters.Add(xparam);
            }

            return xparameters;
        }

        /// <summary>
        /// Initialise language map - put the device language data into here which
        /// is used as the base from which custom text are added.  Also initial the
        /// key start point.
        /// </summary>
        /// <param name="device">Device to process.</param>
        private void InitialiseTexts(Device device)
        {
            // Cleared so a second Generate on the same instance starts from the device language
            // alone.
            _texts.Clear();

            // Add empty text to text map.
            _texts.Add(0, "");
            _nextKey = 1;

            foreach (var entry in device.GetLanguage)
            {
                if (!_texts.ContainsKey(entry.Key))
                {
                    _texts.Add(entry.Key, entry.Value);

                    // _nextKey ends one past the highest language key, and never below 1. For
                    // example, language keys 1 to 500 give 501.
                    if (entry.Key >= _nextKey)
                        _nextKey = entry.Key + 1;
                }
            }
        }

        /// <summary>
        /// Generate custom file language element.
        /// </summary>
        /// <returns></returns>
        private XElement GenerateLanguage()
        {
            var languages = new XElement("languages");

            // All text, device and custom, is exported as a single language named Custom with
            // locale 0.
            var customLanguage = new XElement("language",
                                        new XAttribute("fullName", "Custom"),
                                        new XAttribute("localeId", "0"),
                                        new XAttribute("exportName", "Custom"),
                                        new XAttribute("version", "0.0.0.0"),
                                        new XAttribute("export", "true"),
                                        new XAttribute("exportLocaleId", "0"),
                                        new XAttribute("characterMapId", "1"));

            var strings = new XElement("strings");

            // Each test with associate unique id.
            foreach (var id in _texts.Keys)
            {
                var str = new XElement("string", new XAttribute("id", id)) {Value = _texts[id]};
                strings.Add(str);
            }

            customLanguage.Add(strings);

            languages.Add(customLanguage);

            return languages;
        }

        /// <summary>
        /// Save generated keypad file.
        /// </summary>
        /// <param name="path">Full pathname of the file to create.</param>
        private void Save(string path)
        {
            _xmlDoc.Save(path);
        }

        /// <summary>
        /// Convert the keypad file menu sub-type value to a menu type value.
        /// </summary>
        /// <param name="subtype">Subtype value.</param>
        /// <returns>Menu type value.</returns>
        private MenuType ConvertToMenuType(MenuSubType subtype)
        {
            // The subtype is written next to this type in the menu map. Any subtype not listed
            // here maps to Normal.
            switch (subtype)
            {
                case MenuSubType.Internal:
                case MenuSubType.UserSingle:
                case MenuSubType.UserMultiple:
                    return MenuType.Custom;

                case MenuSubType.WpSlot:
                case MenuSubType.Slot:
                    return MenuType.Option;

                default:
                    return MenuType.Standard;
            }
        }

        /// <summary>
        /// Format the given version value.
        /// </summary>
        /// <param name="value">Version value to process.</param>
        /// <returns>Dot delimited format on success.</returns>
        private string VersionFormat(int value)
        {
            int release = value % 100;
            int major = (value / 100) % 100;
            int minor = (value / 10000) % 100;
            int micro = value / (100 * 10000);

            return string.Format("{0}.{1}.{2}.{3}", micro, minor, major, release);
        }
    }
}
