/*
 * Wraps a parameter database byte image whose header is already parsed, and turns its per-menu
 * tables into Parameter objects exposed through menu and parameter accessors. A build walks the
 * menu type detection table, picks each existing menu's table for the current drive mode, and
 * parses it as a basic or a custom table. It then applies default differences for the mode, region
 * and voltage rating and, when a customisation image was given, the core menu customisation
 * overrides. SetMode, SetRegion and SetVoltageRating each store their value and rebuild, so the
 * accessors reflect the settings at the last rebuild. Header fields are passed through as
 * properties, and custom menus can be exported as a parameter file.
 */
using FenveZa.Common.Utils.EndianExtensions;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Menus;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Internal;
using FenveZa.Parameters.Serializer;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using System;
using System.Collections.Generic;
using System.Linq;
using static FenveZa.Common.Utils.CRC32;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Host class for accessing the information encoded in a parameter database binary.
    /// Implements all methods required in the IParameters interface, although certain
    /// methods will depend on a concept of a 'current drive' state, which is managed externally
    /// via calls to SetMode(), SetRegion() and SetVoltageRating().
    ///
    /// Can also host and access a core menu customisation database if this is also provided.
    /// </summary>
    public class ParameterDatabase : IParameterDatabase
    {
        #region Fields

        /// <summary>
        /// Null when no customisation image was passed to the constructor; every use checks for
        /// null, and then only the database's own defaults and limits apply.
        /// </summary>
        private CoreMenuCustomisationTables _coreMenuCustomisations;
        /// <summary>
        /// Recreated on each build from the default differences block, or set to null when the
        /// header gives that block offset 0.
        /// </summary>
        private DefaultDifferencesTable _defaultDifferences;
        /// <summary>
        /// These three values select the tables and defaults a build uses; they start at 0 and
        /// change only through SetMode, SetRegion and SetVoltageRating, each of which rebuilds.
        /// </summary>
        private int _driveMode;

        private DatabaseHeader _header;

        /// <summary>
        /// Both accessors are replaced together at the end of every build from the same Parameter
        /// list, so menu and parameter lookups see the same objects.
        /// </summary>
        private MenuAccessor _menuAccessor;
        private ParameterAccessor _parameterAccessor;
        private int _region;
        private int _voltageRating;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// ParameterManager.CreateParameterDatabase checks the header CRC against the image before
        /// it calls this constructor.
        /// </summary>
        internal ParameterDatabase(byte[] coreDatabase,
            DatabaseHeader header, byte[] coreMenuCustomisationDatabase)
        {
            this.Database = coreDatabase;
            _header = header;

            // The customisation tables must exist before the first build, because
            // BuildMenusAndParameters applies them to each parameter.
            if (coreMenuCustomisationDatabase != null)
            {
                _coreMenuCustomisations = new CoreMenuCustomisationTables(coreMenuCustomisationDatabase);
            }

            // The selection state is set before the build reads it, so the first build uses mode
            // 0, region 0 and voltage rating 0.
            _driveMode = 0;
            _region = 0;
            _voltageRating = 0;

            BuildMenusAndParameters();
        }

        #endregion Constructors

        #region Events

        public event RequestValuesEvent RequestValuesComplete;

        #endregion Events

        #region Properties

        public bool ArraysOfParametersAllowed
        {
            get
            {
                return _header.ArraysOfParametersAllowed;
            }
        }

        /// <summary>
        /// The header CRC, which menus of the basic database type also report as their own CRC in
        /// GetVersionAndCrc.
        /// </summary>
        public uint CRC
        {
            get
            {
                return _header.Crc;
            }
        }

        public byte[] Database { get; private set; }

        /// <summary>
        /// Table offsets used in this class index Database directly, so the core database starts at
        /// byte 0.
        /// </summary>
        public int DatabaseStartOffset => 0;

        public UInt16 FormatTableOffset => _header.FormatTableOffset;

        /// <summary>
        /// A header FirstMenu of 0 is read as 1. FirstRealMenu is the lowest menu a build visits,
        /// and GetMenuInfo uses it as the base index of the menu type detection table.
        /// </summary>
        public int FirstRealMenu
        {
            get
            {
                return _header.FirstMenu != 0 ? _header.FirstMenu : 1;
            }
        }

        /// <summary>
        /// Null until SetStringTable is called; the build does not read it.
        /// </summary>
        public StringTable GlobalStrings { get; private set; }

        public IEnumerable<string> MenuNames
        {
            get
            {
                return _menuAccessor.MenuNames;
            }
        }

        public IEnumerable<int> MenuNumbers
        {
            get
            {
                return _menuAccessor.MenuNumbers;
            }
        }

        /// <summary>
        /// Reflects the last build; after SetMode, SetRegion or SetVoltageRating a new accessor is
        /// in place, so enumerate again after those calls.
        /// </summary>
        public IEnumerable<IMenu> Menus
        {
            get
            {
                return _menuAccessor.Menus;
            }
        }

        public int NumberOfModes
        {
            get
            {
                return _header.NumberOfModes;
            }
        }

        public int NumberOfOptionCategories
        {
            get
            {
                return _header.OptionCategories;
            }
        }

        public int NumberOfOptionSlots
        {
            get
            {
                return _header.OptionSlots;
            }
        }

        public int NumberOfVoltageRatings => _header.NumberOfVoltageRatings;

        public bool ParameterHandlersAllowed
        {
            get
            {
                return _header.ParameterHandlersAllowed;
            }
        }

        /// <summary>
        /// Like Menus, this comes from the accessor made by the last build and is replaced by the
        /// next one.
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get
            {
                return _parameterAccessor.Parameters;
            }
        }

        public int ProductType => _header.TargetProductType;

        public bool StringParameters16BitAllowed => _header.StringParameters16BitAllowed;

        public ushort StringPointerOffset => _header.StringPointerOffset;

        public ushort StringTableOffset => _header.StringTableOffset;

        /// <summary>
        /// The header version is shifted into the upper 16 bits, e.g. a header version of 3 gives
        /// 0x30000 (196608). GetVersionAndCrc returns this shifted value for basic database menus.
        /// </summary>
        public int Version
        {
            get
            {
                return _header.Version << 16;
            }
        }

        /// <summary>
        /// Array indexed accessor for returning parameters by menu and parameter numbers.
        /// </summary>
        /// <param name="menuNumber">The menu number.</param>
        /// <param name="parameterNumber">The parameter number in the menu.</param>
        public IParameter this[int menuNumber, int parameterNumber]
        {
            get
            {
                return _parameterAccessor[menuNumber, parameterNumber];
            }
        }

        /// <summary>
        /// Returns an IMenu interface given the menu number.
        /// </summary>
        public IMenu this[int menuNumber]
        {
            get
            {
                return _menuAccessor[menuNumber];
            }
        }

        /// <summary>
        /// Returns an IMenu interface given the menu name.
        /// </summary>
        /// <param name="menuName">Name of menu</param>
        public IMenu this[string menuName]
        {
            get
            {
                return _menuAccessor[menuName];
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a file holding only the custom menus defined in the current drive mode. Each menu
        /// is named from its number, e.g. menu 5 becomes "CustomMenu_05" with caption "M05", and
        /// takes its version and CRC from GetVersionAndCrc. It also gets copies of its parameters.
        /// </summary>
        public IParameterFile CreateCustomMenuParameterFile()
        {
            ParameterFile customMenuParameterFile = new ParameterFile();

            customMenuParameterFile.ParameterSerialisationOptions = ParameterSerialisationOptions.OmitDefaults;
            customMenuParameterFile.Classifier = new Classifier(-1, -1, -1);

            foreach (var customMenuNumber in this.GetCustomMenuNumbers())
            {
                UInt32 menuCRC;
                var menuVersion = GetVersionAndCrc(customMenuNumber, out menuCRC);

                FileMenu newMenu = new FileMenu(customMenuNumber)
                {
                    Name = string.Format("CustomMenu_{0:D2}", customMenuNumber),
                    Type = MenuSubType.Generic,
                    Caption = string.Format("M{0:D2}", customMenuNumber),
                    Version = menuVersion,
                    CRC = menuCRC,
                    IsCustomisable = true,
                    IsUserCustomised = true
                };

                // Yields copies for numbers 1 up to the menu's last parameter number, skipping
                // numbers that have no parameter.
                foreach (var parameter in GetCustomMenuParameters(customMenuNumber))
                {
                    newMenu.AddParameter(parameter);
                }

                customMenuParameterFile.AddMenu(newMenu);
            }

            return customMenuParameterFile;
        }

        /// <summary>
        /// Gets an attribute table byte offset based on the required size of the attribute table.
        /// </summary>
        /// <param name="size">The size of the attribute table required, in bytes.</param>
        /// <returns>The offset of the attribute table, or 0 if none is found.</returns>
        public UInt16 GetAttributeTableOffset(int size)
        {
            return _header.GetAttributeTableOffset(size);
        }

        /// <summary>
        /// Returns a renamed copy of the parameter at the given address, or false with null when
        /// there is none. For example, menu 3, parameter 7 gives name "CustomMenu_03_007" and
        /// caption "CustomParameter7".
        /// </summary>
        public bool GetCustomMenuParameterInfo(int menuNumber, int parameterNumber, out Parameter parameter)
        {
            var baseParameter = this[menuNumber, parameterNumber];

            if (baseParameter != null)
            {
                parameter = new Parameter(baseParameter, dontSetModifiedFlag: true)
                {
                    Name = String.Format("CustomMenu_{0:D2}_{1:D3}", menuNumber, parameterNumber),
                    Caption = String.Format("CustomParameter{0}", parameterNumber),
                };

                return true;
            }

            parameter = null;
            return false;
        }

        /// <summary>
        /// Takes the last entry of the menu's ParameterNumbers. Last() throws
        /// InvalidOperationException when that sequence is empty, and the result is the highest
        /// number only if the sequence is ascending.
        /// </summary>
        public int GetMaxParameterNumberInMenu(int menuNumber)
        {
            return this[menuNumber].ParameterNumbers.Last();
        }

        /// <summary>
        /// Returns the MenuType given a valid menu number.
        /// </summary>
        /// <param name="menuNumber">The menu number.</param>
        public TableType GetMenuType(int menuNumber)
        {
            // Decodes the type straight from the menu type detection table through GetMenuInfo, so
            // it does not depend on the built accessors.
            return GetMenuInfo(menuNumber).TableType;
        }

        /// <summary>
        /// Returns the menu version number and menu CRC based on the menu number.
        /// </summary>
        /// <param name="menuNumber">The menu number.</param>
        /// <param name="crc">The menu CRC, as an out parameter.</param>
        /// <returns>The menu version.</returns>
        public int GetVersionAndCrc(int menuNumber, out UInt32 crc)
        {
            // crc is cleared first, so every early return and every missing table leaves it at 0.
            crc = 0;

            // A menu outside FirstRealMenu to LastMenu, or a drive mode at or above NumberOfModes,
            // gives version 0 and CRC 0 instead of indexing past the tables.
            if (menuNumber < FirstRealMenu || menuNumber > _header.LastMenu || _driveMode >= this.NumberOfModes)
            {
                return 0;
            }

            var menuInfo = GetMenuInfo(menuNumber);

            // Basic menus report the whole database's CRC and version. Custom menus carry their
            // own in the table for the current drive mode. Any other type reports the derivative
            // entry of the customisation tables.
            switch (menuInfo.TableType)
            {
                case TableType.BasicDatabase:
                    crc = this.CRC;
                    return this.Version;

                case TableType.CustomMenuTable:
                    var parameterTableOffset = menuInfo.ParameterTableOffsets[_driveMode];
                    CustomMenuDatabase menu = null;

                    // An offset of 0 means this mode has no custom table, so version and CRC stay
                    // 0.
                    if (parameterTableOffset != 0)
                    {
                        menu = new CustomMenuDatabase(this.Database, parameterTableOffset, menuInfo.MenuNumber);
                    }

                    crc = menu?.CRC ?? 0;
                    return menu?.Version ?? 0;

                case TableType.CoreMenuCustomisationTable:
                default:
                    // With no customisation image, or no derivative entry, both the version and
                    // the CRC come back as 0.
                    var derivativeVersion = _coreMenuCustomisations?.Get(CoreMenuCustomisationType.Derivative);
                    crc = derivativeVersion?.CRC ?? 0;
                    return derivativeVersion?.Version ?? 0;
            }
        }

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A custom menu table counts as defined only when its table for the current mode reports a
        /// version above 0. A custom menu with version 0, or with no table in this mode, is treated
        /// as undefined.
        /// </summary>
        public bool IsCustomMenuDefined(int menuNumber)
        {
            return GetMenuType(menuNumber) == TableType.CustomMenuTable
                && GetVersionAndCrc(menuNumber, out _) > 0;
        }

        public IMenu Menu(int menuNumber)
        {
            return _menuAccessor.Menu(menuNumber);
        }

        public IMenu Menu(string menuName)
        {
            return _menuAccessor.Menu(menuName);
        }

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            return _parameterAccessor.Parameter(menuNumber, parameterNumber);
        }

        public IParameter Parameter(string parameterName)
        {
            return _parameterAccessor.Parameter(parameterName);
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            return _parameterAccessor.ParameterSearch(searchString);
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only stores the ids on the customisation tables, and does nothing when there are none.
        /// No rebuild happens here, so parameters already built keep the customisations applied at
        /// the last rebuild.
        /// </summary>
        public void SetHardwareConfig(int powerStageId, int controlBoardId, int internalIoModuleId, int internalFeedbackModuleId)
        {
            if (_coreMenuCustomisations != null)
            {
                _coreMenuCustomisations.ActivePowerStageId = powerStageId;
                _coreMenuCustomisations.ActiveControlBoardId = controlBoardId;
                _coreMenuCustomisations.ActiveInternalIoId = internalIoModuleId;
                _coreMenuCustomisations.ActiveFeedbackId = internalFeedbackModuleId;
            }
        }

        /// <summary>
        /// No range check is made here. The rebuild indexes each existing menu's
        /// ParameterTableOffsets with the mode, which throws IndexOutOfRangeException unless the
        /// mode is below that array's length.
        /// </summary>
        public void SetMode(int mode)
        {
            _driveMode = mode;
            BuildMenusAndParameters();
        }

        /// <summary>
        /// Region selects both default differences and customisations, so all menus and parameters
        /// are parsed again from the tables.
        /// </summary>
        public void SetRegion(int region)
        {
            _region = region;
            BuildMenusAndParameters();
        }

        /// <summary>
        /// Replaces GlobalStrings with a table parsed from the given block; a later call discards
        /// the earlier table.
        /// </summary>
        public void SetStringTable(byte[] stringsTable)
        {
            GlobalStrings = new StringTable(stringsTable);
        }

        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The voltage rating selects voltage-dependent default differences and customisations,
        /// hence the full rebuild.
        /// </summary>
        public void SetVoltageRating(int voltageRating)
        {
            _voltageRating = voltageRating;
            BuildMenusAndParameters();
        }

        private void ApplyOptionSetupParameterOverrides(IEnumerable<Parameter> optionSetupParameters, int optionId)
        {
            /* Option module mask table */
            ushort tableOffset = _header.OptionModuleMaskTable;
            int key;

            while ((key = Database.ReadUInt16(tableOffset)) != 0xFFFF)
            {
                tableOffset += sizeof(UInt16);

                if (key != optionId)
                {
                    tableOffset += 12;
                }
                else
                {
                    int param = 0;

                    for (int loopCounter = 0; loopCounter < 12; loopCounter++)
                    {
                        byte mask = Database[tableOffset++];

                        for (int bitNumber = 0; bitNumber < 8; bitNumber++)
                        {
                            if ((mask & (1 << bitNumber)) != 0)
                            {
                                Parameter p = optionSetupParameters.FirstOrDefault(param2 =>
                                {
                                    return param2.Number == param;
                                });

                                if (p != null)
                                {
                                    p.Visible = false;
                                }
                            }

                            param++;
                        }
                    }
                }
            }

            /* Option parameter default difference table */
            int diffTableOffset = _header.OptionDefaultDiffTable;

            while ((key = Database.ReadUInt16(diffTableOffset)) != 0xFFFF)
            {
                // Each difference entry is laid out as a 2-byte key, a count byte, a size byte and
                // 2 further bytes, followed by count pairs of a big-endian parameter number and a
                // 4-byte default.
                diffTableOffset += 2;

                int numDiffs = Database[diffTableOffset++];
                byte size = Database[diffTableOffset++];

                diffTableOffset += 2;

                if (key != optionId)
                {
                    diffTableOffset += numDiffs * 6;
                }

                for (int diff = 0; key == optionId && diff < numDiffs; diff++)
                {
                    ushort parameterNumber = Database.FromBigEndian<ushort>(ref diffTableOffset);

                    Parameter p = optionSetupParameters.FirstOrDefault(param =>
                    {
                        return param.Number == parameterNumber;
                    });

                    if (p != null)
                    {
                        p.Default = Database.FromBigEndian<UInt32>(diffTableOffset);
                    }

                    diffTableOffset += 4;
                }
            }
        }

        private UInt32 GetDefault(int menu, int param, int mode, int region, int voltage)
        {
            ushort tableOffset = _header.StartOfDefaultDifferencesBlock;
            int menuParamKey = ((menu << 8) + param);

            /* Look for a default difference in the mode-dependent default table first,
             * then the region/rating-dependent default table
             */
            UInt32 def = 0;

            for (int step = 0; step < 2; step++)
            {
                UInt16 defaultsTablePointer = step == 0 ? Database.ReadUInt16(tableOffset, mode * 2)
                    : Database.ReadUInt16(tableOffset, ((region * _header.NumberOfModes + mode) * 2));

                /* Check that a default difference block exists for the specified parameters */
                if (defaultsTablePointer != 0)
                {
                    for (int step2 = 0; step2 < 2; step2++)
                    {
                        int blockBaseOffset;
                        int numBlocks;

                        if (step2 == 0)
                        {
                            /* Step 0 - get the basic 'default' default blocks */
                            numBlocks = Database.ReadByte(tableOffset, defaultsTablePointer);
                            blockBaseOffset = defaultsTablePointer + _header.NumberOfVoltageRatings + 1;
                        }
                        else
                        {
                            /* Step 1 - get the blocks for the voltage rating */
                            byte voltBlockStart = Database.ReadByte(tableOffset, defaultsTablePointer + voltage);
                            numBlocks = Database.ReadByte(tableOffset, defaultsTablePointer + voltage + 1) - voltBlockStart;
                            blockBaseOffset = defaultsTablePointer + _header.NumberOfVoltageRatings + 1 + (voltBlockStart * 6);
                        }

                        /* Decode default differences from List */
                        for (int i = 0; i < numBlocks; i++)
                        {
                            if (menuParamKey == Database.ReadUInt16(tableOffset, blockBaseOffset + (i * 6)))
                            {
                                def = Database.ReadUInt32(tableOffset, blockBaseOffset + (i * 6) + 2);
                                break;
                            }
                        }
                    }
                }
            }

            return def;
        }

        /// <summary>
        /// Parses every existing menu's table for the current drive mode into one list. It then
        /// sets defaults from the default differences table and applies customisation overrides,
        /// and finally replaces both accessors.
        /// </summary>
        private void BuildMenusAndParameters()
        {
            List<Parameter> parameters = new List<Parameter>();
            List<MenuInfo> menuInfos = new List<MenuInfo>();

            /* Get table offsets for required menus */
            for (int i = this.FirstRealMenu; i <= _header.LastMenu; i++)
            {
                // Menus whose entry marks them as not existing are left out, and no tables are
                // read for them.
                var menuInfo = GetMenuInfo(i);

                if (menuInfo.Exists)
                {
                    menuInfos.Add(menuInfo);
                }
            }

            /* Build parameter list for menus, using correct drive mode */
            foreach (MenuInfo ti in menuInfos)
            {
                IReadOnlyList<Parameter> parsedParameters = null;

                // The drive mode indexes the offsets of every menu, including slot menus, whose
                // array is sized by the option category count rather than the mode count.
                int tableOffset = ti.ParameterTableOffsets[_driveMode];

                // Offset 0 means this menu has no table in this mode, so it contributes no
                // parameters.
                if (tableOffset != 0)
                {
                    // Every type other than BasicDatabase, core menu customisation menus included,
                    // is parsed as a custom menu table.
                    if (ti.TableType != TableType.BasicDatabase)
                    {
                        /* In the case of custom tables, we parse their parameters */
                        CustomMenuDatabase customMenu = new CustomMenuDatabase(this.Database, tableOffset, ti.MenuNumber);
                        parsedParameters = customMenu.Parameters;
                    }
                    else
                    {
                        parsedParameters = ParameterInformationTable.Parse(this, tableOffset, ti.MenuNumber);
                    }
                }

                // Empty or absent results are skipped. The list keeps menus in ascending number
                // and each menu's parameters in table order.
                if ((null != parsedParameters) && (parsedParameters.Count > 0))
                {
                    parameters.AddRange(parsedParameters);
                }
            }

            /* Create default differences object if there are default differences available */
            if (_header.StartOfDefaultDifferencesBlock != 0)
            {
                // The table is built for the current mode, region and voltage rating, so each
                // lookup below already resolves against them.
                _defaultDifferences = new DefaultDifferencesTable(this.Database,
                    _header.StartOfDefaultDifferencesBlock, this.NumberOfModes, this.NumberOfVoltageRatings,
                    _driveMode, _region, _voltageRating);
            }
            else
            {
                _defaultDifferences = null;
            }

            /* Apply the default differences */
            foreach (var param in parameters)
            {
                if (_defaultDifferences != null)
                {
                    // A difference is a raw fixed-point value converted with the parameter's own
                    // precision and sign; parameters without one keep the default parsed from
                    // their table.
                    var diff = _defaultDifferences.GetDefaultDifference(param.MenuNumber, param.Number);

                    if (diff.HasValue)
                    {
                        param.Default = PValue.FromFixedPoint(diff.Value, param.Precision, param.Signed);
                    }
                }

                // Customisations run after default differences, so a customisation Default
                // replaces a difference-table default for the same parameter, and its minimum and
                // maximum clamp it.
                if (_coreMenuCustomisations != null)
                {
                    var customisation = _coreMenuCustomisations.GetParameterCustomisations(param.MenuNumber, param.Number,
                        _driveMode, _region, _voltageRating);

                    customisation.ApplyToParameter(param);
                }
            }

            // The accessors are built last, from the finished list, so neither exposes a parameter
            // before its defaults and customisations are set.
            _menuAccessor = new MenuAccessor(parameters);
            _parameterAccessor = new ParameterAccessor(parameters);
        }

        /// <summary>
        /// Lazily scans the header's FirstMenu to LastMenu. Each step decodes the menu entry again
        /// and, for custom tables, parses the table to read its version.
        /// </summary>
        private IEnumerable<int> GetCustomMenuNumbers()
        {
            var firstMenu = _header.FirstMenu;
            var lastMenuNumber = _header.LastMenu;

            for (int menuNumber = firstMenu; menuNumber <= lastMenuNumber; menuNumber++)
            {
                if (IsCustomMenuDefined(menuNumber))
                {
                    yield return menuNumber;
                }
            }
        }

        private IEnumerable<Parameter> GetCustomMenuParameters(int customMenuNumber)
        {
            Parameter CustomMenuParameter;

            int maxParameterNumberInMenu = GetMaxParameterNumberInMenu(customMenuNumber);

            for (int parameterNumber = 1;
                parameterNumber <= maxParameterNumberInMenu;
                parameterNumber++)
            {
                if (GetCustomMenuParameterInfo(customMenuNumber, parameterNumber, out CustomMenuParameter))
                {
                    yield return CustomMenuParameter;
                }
            }
        }

        /// <summary>
        /// Decodes one 4-byte big-endian entry of the menu type detection table, indexed from
        /// FirstRealMenu. With FirstRealMenu 1, menu 4 is read at StartOfMenuTypeDetectionTable +
        /// 12.
        /// </summary>
        private MenuInfo GetMenuInfo(int menu)
        {
            MenuInfo mi = new MenuInfo()
            {
                MenuNumber = menu
            };

            int menuTypeOffset = _header.StartOfMenuTypeDetectionTable + (4 * (menu - FirstRealMenu));
            var davwd = Database.FromBigEndian<UInt32>(menuTypeOffset);

            // Bits 20 to 23 give the slot number, bits 16 to 19 the table type and the low 16 bits
            // the sub page offset. For example, 0x00210040 gives slot 2, type value 1 and sub page
            // 0x40.
            mi.SlotNumber = (int)(davwd >> 20) & 0xF;
            mi.TableType = (TableType)((davwd >> 16) & 0xF);
            int subPage = (int)(davwd & 0xFFFF);                     /* Offset to subpage */

            // A sub page offset of 0 leaves RamSubArray and ParameterTableOffsets unset.
            if (subPage > 0)
            {
                // The sub page holds a big-endian sub array value, then one big-endian offset per
                // drive mode for slot 0 menus, or one per option category for slot menus. Each ref
                // read moves subPage past the value just read.
                mi.RamSubArray = (SubArray)Database.FromBigEndian<ushort>(ref subPage);

                if (mi.SlotNumber == 0)
                {
                    mi.ParameterTableOffsets = new ushort[this.NumberOfModes];

                    for (int i = 0; i < this.NumberOfModes; i++)
                    {
                        mi.ParameterTableOffsets[i] = Database.FromBigEndian<UInt16>(ref subPage);
                    }
                }
                else
                {
                    mi.ParameterTableOffsets = new UInt16[this.NumberOfOptionCategories];

                    for (int i = 0; i < this.NumberOfOptionCategories; i++)
                    {
                        mi.ParameterTableOffsets[i] = Database.FromBigEndian<UInt16>(ref subPage);
                    }
                }
            }

            return mi;
        }

        #endregion Methods
    }
}
