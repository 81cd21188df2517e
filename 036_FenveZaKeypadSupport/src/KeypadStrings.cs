using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FenveZa.KeypadSupport.Characters;
using FenveZa.KeypadSupport.StringDatabase;
using FenveZa.KeypadSupport.StringDatabase.V3Schema;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// The keypad's text: checks text against the keypad's character maps (the CharacterMaps resource, a chosen
    /// LATIN map of printable ASCII and Latin-1; the keypad's own character set is given nowhere) and builds a
    /// language's string database from a device's keypad string data (the XML a device's GenerateFile writes:
    /// its parameter databases and one language of strings). Strings longer than their type's size (chosen, in
    /// bytes: names and captions 16, mnemonics 8, units 4) are cut to it in the database.
    /// </summary>
    public class KeypadStrings
    {
        private const char SubstituteCharacter = ' ';

        private static readonly Dictionary<StringType, ushort> MaximumSizes = new Dictionary<StringType, ushort>
        {
            { StringType.ParameterName, 16 },
            { StringType.MenuName, 16 },
            { StringType.Mnemonic, 8 },
            { StringType.Unit, 4 },
            { StringType.Caption, 16 }
        };

        private static readonly Lazy<List<CharacterMap>> ResourceMaps = new Lazy<List<CharacterMap>>(
            () => XElement.Parse(Resources.CharacterMaps).Elements().Select(CharacterMap.Load).ToList());

        private readonly List<CharacterMap> _characterMaps;

        /// <summary>Builds with the keypad's character maps.</summary>
        public KeypadStrings()
            : this(ResourceMaps.Value)
        {
        }

        internal KeypadStrings(IEnumerable<CharacterMap> characterMaps)
        {
            _characterMaps = characterMaps.ToList();
        }

        /// <summary>The characters of the text no character map holds, each once; empty when the keypad can show it all.</summary>
        public static string CheckStringContent(string text)
        {
            var missing = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                if (!ResourceMaps.Value.Any(map => map.CharacterMapping.ContainsKey(c)) && missing.ToString().IndexOf(c) < 0)
                {
                    missing.Append(c);
                }
            }
            return missing.ToString();
        }

        /// <summary>The most bytes a string of the type takes in the database.</summary>
        public static int GetMaximumStringSize(StringType stringType)
        {
            return MaximumSize(stringType);
        }

        /// <summary>The bytes the text takes on the keypad.</summary>
        public static int GetStringSize(string text, StringType stringType)
        {
            var maps = ResourceMaps.Value;
            return new KeypadStringEncoder(maps).GetBytes(text ?? string.Empty, maps[0], SubstituteCharacter).Length;
        }

        /// <summary>
        /// Writes the string database (schema 2, or 3 with its products, modes and menus index) of the data file's
        /// devices in its language to outputFile, named and numbered as given.
        /// </summary>
        public void GenerateStringDatabase(string dataFile, string outputFile, string languageName, ushort localeId, Version version, int schemaVersion)
        {
            if (schemaVersion != 2 && schemaVersion != 3)
            {
                throw new NotSupportedException("Keypad string database schema " + schemaVersion + " is not supported.");
            }
            XElement root = XDocument.Load(dataFile).Root;
            var databases = root.Elements("parameterDatabases").Elements("parameterDatabase").Select(ParameterDatabase.Load).ToList();
            var language = KeypadLanguage.Load(root.Elements("languages").Elements("language").FirstOrDefault());
            CharacterMap map = _characterMaps.FirstOrDefault(m => m.Id == language.CharacterMapId) ?? _characterMaps[0];
            var encoder = new KeypadStringEncoder(_characterMaps);

            using (var database = new KeypadStringDatabase(encoder, map, MaximumSize(StringType.Mnemonic), MaximumSize(StringType.MenuName), MaximumSize(StringType.Unit))
            {
                LocaleId = localeId,
                Version = version,
                LanguageName = languageName,
                ProductVariationsIndexV3 = schemaVersion == 3 ? new ProductsIndexV3() : null
            })
            {
                var added = new Dictionary<StringTable, HashSet<ushort>>();
                Action<StringTable, ushort, StringId> add = (table, index, id) =>
                {
                    string text = Text(language, id);
                    if (text != null && (added.TryGetValue(table, out var indexes) ? indexes : added[table] = new HashSet<ushort>()).Add(index))
                    {
                        table.AddString(index, Number(id), text);
                    }
                };

                foreach (var parameterDatabase in databases)
                {
                    var product = new ProductIndexEntry();
                    product.SetProductId(parameterDatabase.ProductId, parameterDatabase.DerivativeId);
                    product.SetKeypadFormat((byte)parameterDatabase.KeypadFormat);
                    var productV3 = new ProductIndexEntryV3 { ProductId = parameterDatabase.ProductId, LowDerivativeId = parameterDatabase.DerivativeId };
                    productV3.SetKeypadFormat((byte)parameterDatabase.KeypadFormat);
                    productV3.SetCommonParameterZeroFlag(parameterDatabase.HasCommonParameterZero);

                    foreach (var mode in parameterDatabase.Modes)
                    {
                        var modeEntry = new ModesIndexEntry(encoder, MaximumSize(StringType.ParameterName), map, database.ParameterNamesStringBlob) { ModeNumber = mode.Value };
                        var modeEntryV3 = new ModesIndexEntryV3 { ModeNumber = mode.Value };
                        foreach (var menu in parameterDatabase.GetMenus(mode).Where(m => m.Value.Menu != null).OrderBy(m => m.Key))
                        {
                            add(database.KeypadStringsIndex, Number(menu.Value.Menu.Keypad), menu.Value.Menu.Keypad);
                            var menuEntryV3 = new MenusIndexEntryV3(encoder, MaximumSize(StringType.ParameterName), map, database.ParameterNamesStringBlob) { MenuNumber = menu.Key };
                            foreach (var parameter in menu.Value.Menu.Parameters)
                            {
                                StringId name = parameter.Keypad(mode.Name);
                                add(modeEntry.ParameterNamesStringTable, (ushort)((menu.Key << 8) | parameter.Number), name);
                                add(menuEntryV3.ParameterNamesStringTable, parameter.Number, name);
                            }
                            modeEntryV3.MenusIndex.AddMenuEntry(menuEntryV3);
                        }
                        product.ModesIndex.AddModeVariation(modeEntry);
                        productV3.ModesIndex.AddModeVariation(modeEntryV3);
                    }

                    foreach (var item in parameterDatabase.Mnemonics.Values.SelectMany(m => m.Items.Values))
                    {
                        add(database.EnumeratedStringsIndex, Number(item.Caption), item.Caption);
                    }
                    foreach (var unit in parameterDatabase.Units.Values)
                    {
                        add(database.UnitStringsIndex, Number(unit.Symbol), unit.Symbol);
                    }

                    if (database.ProductVariationsIndexV3 != null)
                        database.ProductVariationsIndexV3.ProductVariations.Add(productV3);
                    else
                        database.ProductVariationsIndex.ProductVariations.Add(product);
                }

                using (var stream = File.Create(outputFile))
                {
                    database.Write(new LittleEndianStringDatabaseWriter(stream));
                }
            }
        }

        private static ushort MaximumSize(StringType stringType)
        {
            return MaximumSizes.TryGetValue(stringType, out ushort size) ? size : (ushort)16;
        }

        /// <summary>The language's text for the string, or null for none (no id, or an empty or missing string).</summary>
        private static string Text(KeypadLanguage language, StringId id)
        {
            return id != null && id != StringId.Null && language.Strings.TryGetValue(id, out string text) && text.Length > 0 ? text : null;
        }

        private static ushort Number(StringId id)
        {
            return unchecked((ushort)short.Parse(id.ToString(), CultureInfo.InvariantCulture));
        }
    }
}
