/*
 * Reads and writes a drive's parameter database as XML with LINQ to XML, and answers per-mode
 * lookups of menus and parameters. Load requires a set of header child elements: device identity,
 * versions, timestamps and keypad format. It then reads the mnemonics, then the menus, and last
 * the modes. Each mode's menu map names its menus, so the menus must already be loaded for GetMenu
 * to resolve them. The private mode-to-menu-number map built during loading backs GetParameters,
 * GetMenus and GetMenuNumbers. Save writes the same content back under a caller-chosen element
 * name and namespace, with each menu map ordered by menu number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// This class represents the parameter database of a drive.
    /// </summary>
    internal class ParameterDatabase
    {
        /// <summary>
        /// The keypad formats used by the keypad protocol.
        /// </summary>
        public enum KeypadFormats
        {
            /// <summary>
            /// Save stores these as numbers and Load casts the numbers back, so reordering the
            /// members changes what stored databases mean.
            /// </summary>
            Standard,
            Mev,
            Elevator,
        }

        #region Properties

        public DateTime Created { get; private set; }
        public DateTime Modified { get; private set; }
        public Version ProjectVersion { get; private set; }
        public Version DatabaseVersion { get; private set; }
        public string DeviceName { get; private set; }
        public DeviceType DeviceType { get; private set; }
        public UInt16 ProductId { get; private set; }
        public Byte DerivativeId { get; private set; }
        public KeypadFormats KeypadFormat { get; private set; }

        /// <summary>
        /// Is the first parameter (P00) the device product code?
        /// If false, COMMON para zero (P00) actually refers to Menu 0 Para 0.
        /// </summary>
        /// <value>true/false</value>
        public bool HasCommonParameterZero { get; private set; }

        /// <summary>
        /// Menus in the order Load read them; menu-map entries point into this list by reference.
        /// </summary>
        public List<Menu> Menus { get; private set; }

        /// <summary>
        /// Linear search with case-sensitive string equality; with duplicate names the first match
        /// wins, and with no match the result is null.
        /// </summary>
        public Menu GetMenu(string menuName)
        {
            return Menus.FirstOrDefault(m => m.Name == menuName);
        }

        public List<Mode> Modes { get; private set; }

        /// <summary>
        /// An unknown mode or an absent menu number both give an empty list. Otherwise the result
        /// wraps the menu's own Parameters list, so later changes to that list show through.
        /// </summary>
        public ReadOnlyCollection<Parameter> GetParameters(Mode mode, byte menuNumber)
        {
            // The reported parameter name comes from the element-name constant "mode".
            if (mode == null) { throw new ArgumentNullException(ModeElementName); }
            List<Parameter> ps = new List<Parameter>();
            // The Contains check guards the _menuMap index, which would throw for a mode that was
            // never loaded.
            if (Modes.Contains(mode) && _menuMap[mode].ContainsKey(menuNumber))
            {
                ps = _menuMap[mode][menuNumber].Menu.Parameters;
            }
            return ps.AsReadOnly();
        }

        /// <summary>
        /// For a known mode, the map's own dictionary is returned rather than a copy; for an
        /// unknown mode, a new empty one is returned.
        /// </summary>
        public Dictionary<byte, MenuMapEntry> GetMenus(Mode mode)
        {
            if (mode == null) { throw new ArgumentNullException(ModeElementName); }
            Dictionary<byte, MenuMapEntry> ps = new Dictionary<byte, MenuMapEntry>();
            if (Modes.Contains(mode))
            {
                ps = _menuMap[mode];
            }
            return ps;
        }

        /// <summary>
        /// Keys are copied and sorted because dictionary enumeration order is not defined; for
        /// example, keys 3, 0, 1 come out as 0, 1, 3. Save relies on this for its output order.
        /// </summary>
        public ReadOnlyCollection<byte> GetMenuNumbers(Mode mode)
        {
            if (mode == null) { throw new ArgumentNullException(ModeElementName); }
            List<byte> menuNumbers = new List<byte>();
            if (Modes.Contains(mode))
            {
                menuNumbers.AddRange(_menuMap[mode].Keys);
                menuNumbers.Sort();
            }
            return menuNumbers.AsReadOnly();
        }

        /// <summary>
        /// Outer key is the mode, inner key the menu number. Load adds an inner dictionary for each
        /// mode it adds to Modes, which the lookups above depend on.
        /// </summary>
        private readonly Dictionary<Mode, Dictionary<byte, MenuMapEntry>> _menuMap;

        public Dictionary<int, Unit> Units { get; private set; }
        /// <summary>
        /// Keyed by mnemonic name; a duplicate name in the XML makes Load throw.
        /// </summary>
        public Dictionary<string, Mnemonic> Mnemonics { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Only Load creates instances, so every collection starts empty and is filled by it.
        /// </summary>
        private ParameterDatabase()
        {
            Menus = new List<Menu>();
            Modes = new List<Mode>();
            _menuMap = new Dictionary<Mode, Dictionary<byte, MenuMapEntry>>();
            Units = new Dictionary<int, Unit>();
            Mnemonics = new Dictionary<string, Mnemonic>();
        }
        #endregion

        #region Load/Save

        /// <summary>
        /// Load and Save share these names so that what one writes the other finds. Despite the
        /// "AttrName" suffix, the device and ID names are used for child elements, and
        /// ProjectVersion is stored under "productVersion".
        /// </summary>
        const string MnemonicsElementName = "mnemonics";
        const string MnemonicElementName = "mnemonic";
        const string ModesElementName = "modes";
        const string ModeElementName = "mode";
        const string MenusElementName = "menus";
        const string MenuElementName = "menu";
        const string MenuMapElementName = "menuMap";
        const string MenuMapEntryElementName = "menuMapEntry";
        const string MenuMapEntryMenuNumberAttrName = "menuNumber";
        const string MenuMapEntryMenuNameAttrName = "menuName";
        const string MenuMapEntryTypeAttrName = "type";
        const string MenuMapEntrySubTypeAttrName = "subtype";
        const string DeviceNameAttrName = "deviceName";
        const string DeviceTypeAttrName = "deviceType";
        const string ProductIdAttrName = "productId";
        const string DerivativeIdAttrName = "derivativeId";
        const string ProjectVersionElementName = "productVersion";
        const string DatabaseVersionElementName = "dbVersion";
        const string CreatedElementName = "created";
        const string ModifiedElementName = "modified";
        const string KeypadFormatElementName = "keypadFormat";
        const string CommonParZeroElementName = "commonParameterZero";
        /// <summary>
        /// One message serves every missing required element, so the exception does not say which
        /// element was absent.
        /// </summary>
        const string XmlLoadError = "Failed to load the parameter database";

        /// <summary>
        /// Every child element and attribute is looked up in the root element's namespace. A
        /// missing required element raises XmlException, while badly formed values raise the format
        /// or parse exceptions of the conversions used.
        /// </summary>
        public static ParameterDatabase Load(XElement element)
        {
            if (element == null) { throw new ArgumentNullException("element"); }

            ParameterDatabase result = new ParameterDatabase();

            //device name
            XElement sub = element.Element(XName.Get(DeviceNameAttrName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            result.DeviceName = sub.Value;
            //device type
            sub = element.Element(XName.Get(DeviceTypeAttrName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            // Enum.Parse is case-sensitive here and accepts a member name or a numeric string;
            // Save writes the name.
            result.DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), sub.Value);
            //product id
            sub = element.Element(XName.Get(ProductIdAttrName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            // The XElement-to-UInt32 conversion parses the text with XmlConvert, then narrows to
            // 16 bits; in an unchecked context 65537 would become 1.
            result.ProductId = (UInt16)(UInt32)sub;
            //derivative id
            sub = element.Element(XName.Get(DerivativeIdAttrName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            // Narrowed to a byte the same way; in an unchecked context 256 becomes 0.
            result.DerivativeId = (Byte)(UInt32)sub;

            //project version
            sub = element.Element(XName.Get(ProjectVersionElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            // Version.Parse needs two to four numeric parts, such as "1.2.3", and throws
            // otherwise.
            result.ProjectVersion = Version.Parse(sub.Value);
            //database version
            sub = element.Element(XName.Get(DatabaseVersionElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            result.DatabaseVersion = Version.Parse(sub.Value);
            //created
            sub = element.Element(XName.Get(CreatedElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            // The invariant culture matches the format Save writes with
            // ToString(CultureInfo.InvariantCulture), so a round trip does not depend on the
            // machine's locale.
            result.Created = DateTime.Parse(sub.Value, CultureInfo.InvariantCulture);
            //modified
            sub = element.Element(XName.Get(ModifiedElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            result.Modified = DateTime.Parse(sub.Value, CultureInfo.InvariantCulture);

            //keypad format
            sub = element.Element(XName.Get(KeypadFormatElementName, element.Name.NamespaceName));
            if (sub == null) { throw new XmlException(XmlLoadError); }
            // The number is cast without a range check: 1 gives Mev, 2 gives Elevator, and an
            // out-of-range number is kept as an unnamed value.
            result.KeypadFormat = (KeypadFormats)(UInt32)sub;

            //common parameter zero, defaults to true when absent
            sub = element.Element(XName.Get(CommonParZeroElementName, element.Name.NamespaceName));
            // The Boolean conversion uses XmlConvert and accepts "true", "false", "1" or "0".
            result.HasCommonParameterZero = sub == null ? true : (Boolean)sub;

            //mnemonics
            sub = element.Element(XName.Get(MnemonicsElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            foreach (XElement m in sub.Elements(XName.Get(MnemonicElementName, element.Name.NamespaceName)))
            {
                Mnemonic mne = Mnemonic.Load(m);
                // Dictionary.Add throws ArgumentException when two mnemonics share a name.
                result.Mnemonics.Add(mne.Name, mne);
            }

            //menus
            sub = element.Element(XName.Get(MenusElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            foreach (XElement m in sub.Elements(XName.Get(MenuElementName, element.Name.NamespaceName)))
            {
                // Menus are read before modes because each menu-map entry resolves its menu by
                // name through GetMenu.
                result.Menus.Add(Menu.Load(m));
            }

            //modes
            sub = element.Element(XName.Get(ModesElementName, element.Name.NamespaceName));
            if (sub == null ) { throw new XmlException(XmlLoadError); }
            foreach (XElement mode in sub.Elements(XName.Get(ModeElementName, element.Name.NamespaceName)))
            {
                Mode m = Mode.Load(mode);
                result.Modes.Add(m);
                // The inner map is created even for a mode with no entries, so lookups for it
                // return empty results. A mode equal to one already added makes Add throw.
                result._menuMap.Add(m, new Dictionary<byte, MenuMapEntry>());
                XElement menus = mode.Element(XName.Get(MenuMapElementName, element.Name.NamespaceName));
                // Every mode must carry a menuMap element, even an empty one.
                if (menus == null) { throw new XmlException(XmlLoadError); }
                foreach (XElement menu in menus.Elements(XName.Get(MenuMapEntryElementName, element.Name.NamespaceName)))
                {
                    // A missing menuNumber attribute makes the explicit UInt32 conversion throw
                    // ArgumentNullException; a larger value is narrowed to a byte.
                    byte menuNumber = (Byte)(UInt32)(menu.Attribute(XName.Get(MenuMapEntryMenuNumberAttrName, element.Name.NamespaceName)));
                    // A missing menuName attribute throws NullReferenceException when .Value is
                    // read.
                    string menuName = menu.Attribute(XName.Get(MenuMapEntryMenuNameAttrName, element.Name.NamespaceName)).Value;
                    // An absent type attribute leaves the entry as Standard.
                    MenuType menuType = MenuType.Standard;
                    XAttribute menuAttribute = menu.Attribute(XName.Get(MenuMapEntryTypeAttrName, element.Name.NamespaceName));
                    if (menuAttribute != null)
                    {
                        menuType = (MenuType)Enum.Parse(typeof(MenuType), menuAttribute.Value);
                    }
                    // An absent subtype attribute leaves the entry as Core.
                    SubArrayType subArrayType = SubArrayType.Core;
                    XAttribute subTypeAttribute = menu.Attribute(XName.Get(MenuMapEntrySubTypeAttrName, element.Name.NamespaceName));
                    if (subTypeAttribute != null)
                    {
                        // The device names its menus' sub-types in full (FenveZa.Menus.MenuSubType, numbered alike).
                        subArrayType = (SubArrayType)(int)Enum.Parse(typeof(FenveZa.Menus.MenuSubType), subTypeAttribute.Value);
                    }
                    // Menu is null when menuName matches no loaded menu.
                    MenuMapEntry me = new MenuMapEntry()
                    {
                        Menu = result.GetMenu(menuName),
                        SubArrayType = subArrayType,
                        Type = menuType,
                    };
                    // A second entry with the same menu number in one mode makes Add throw.
                    result._menuMap[m].Add(menuNumber, me);
                }
            }

            return result;
        }

        /// <summary>
        /// The namespace of elementName is applied to every child element and attribute, so Load
        /// run on the returned element finds them all.
        /// </summary>
        public XElement Save(XName elementName)
        {
            if (elementName == null) { throw new ArgumentNullException("elementName"); }

            String ns = elementName.NamespaceName;
            // Header elements are written in a different order than Load reads them, which is
            // harmless because Load looks each one up by name. DeviceType is written by name and
            // KeypadFormat as a number.
            XElement mainElement = new XElement(elementName,
                new XElement(XName.Get(DeviceNameAttrName, ns), DeviceName),
                new XElement(XName.Get(DeviceTypeAttrName, ns), DeviceType),
                new XElement(XName.Get(ProductIdAttrName, ns), ProductId),
                new XElement(XName.Get(KeypadFormatElementName, ns), (UInt32)KeypadFormat),
                new XElement(XName.Get(CommonParZeroElementName, ns), HasCommonParameterZero),
                new XElement(XName.Get(DerivativeIdAttrName, ns), DerivativeId),
                new XElement(XName.Get(ProjectVersionElementName, ns), ProjectVersion),
                new XElement(XName.Get(DatabaseVersionElementName, ns), DatabaseVersion),
                new XElement(XName.Get(CreatedElementName, ns), Created.ToString(CultureInfo.InvariantCulture)),
                new XElement(XName.Get(ModifiedElementName, ns), Modified.ToString(CultureInfo.InvariantCulture))
            );

            //Mnemonics
            XElement mne = new XElement(XName.Get(MnemonicsElementName, ns));
            mainElement.Add(mne);
            foreach (KeyValuePair<string,Mnemonic> item in Mnemonics)
            {
                mne.Add(item.Value.Save(XName.Get(MnemonicElementName, ns)));
            }

            //modes
            XElement modes = new XElement(XName.Get(ModesElementName, ns));
            mainElement.Add(modes);
            foreach (Mode mode in Modes)
            {
                //mode detail
                XElement m = mode.Save(XName.Get(ModeElementName, ns));
                modes.Add(m);

                //mode's menus info
                XElement menuMapping = new XElement(XName.Get(MenuMapElementName, ns));
                m.Add(menuMapping);
                // GetMenuNumbers sorts the numbers, so entries come out in ascending menu-number
                // order.
                foreach (byte menuNum in GetMenuNumbers(mode))
                {
                    XElement menu = new XElement(XName.Get(MenuMapEntryElementName, ns),
                        new XAttribute(XName.Get(MenuMapEntryMenuNumberAttrName, ns), menuNum),
                        new XAttribute(XName.Get(MenuMapEntryMenuNameAttrName, ns), _menuMap[mode][menuNum].Menu.Name),
                        new XAttribute(XName.Get(MenuMapEntryTypeAttrName, ns), _menuMap[mode][menuNum].Type),
                        new XAttribute(XName.Get(MenuMapEntrySubTypeAttrName, ns), _menuMap[mode][menuNum].SubArrayType));
                    menuMapping.Add(menu);
                }
            }

            //menus
            XElement menus = new XElement(XName.Get(MenusElementName, ns));
            // Menus are written after modes; because Load finds each section by name, the order of
            // sections in the file does not matter.
            mainElement.Add(menus);
            foreach (Menu menu in Menus)
            {
                menus.Add(menu.Save(XName.Get(MenuElementName, ns)));
            }

            return mainElement;
        }
        #endregion

    }
}
