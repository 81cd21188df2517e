/*
 * Builds a named mnemonic set from a database entry for one device, keeping its text properties
 * and one mnemonic per listed value. Lookups then read from these two maps: by value, by property
 * name, or as the sorted list of listed values.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A named set of mnemonics (the texts of the values of a mnemonic parameter).
    /// </summary>
    internal class Mnemonics : IMnemonics
    {
        private readonly IDictionary<string, IProperty> _properties;
        private readonly IDictionary<int, Mnemonic> _mnemonics;

        internal Mnemonics(FenveZa.DatabaseServices.Mnemonics mnemonics, Device device)
        {
            Name = mnemonics.Name;
            _properties = DatabaseClient.Mnemonic.TextProperties(mnemonics.Properties, device);
            _mnemonics = new Dictionary<int, Mnemonic>();
            foreach (var item in mnemonics.Items)
            {
                // A later item with the same value replaces the earlier one, so each value keeps
                // only its last mnemonic.
                _mnemonics[(int)item.Value] = new DatabaseClient.Mnemonic(item, device);
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// A value the set does not list gets a mnemonic without texts.
        /// </summary>
        public IMnemonic Mnemonic(int value)
        {
            Mnemonic mnemonic;
            // The fallback mnemonic is not stored, so the map keeps only the values the database
            // listed.
            return _mnemonics.TryGetValue(value, out mnemonic) ? mnemonic : new DatabaseClient.Mnemonic(value);
        }

        public IEnumerable<int> MnemonicList
        {
            // Sorted ascending on each enumeration, e.g. keys added as 3, 1, 2 come out as 1, 2,
            // 3.
            get { return _mnemonics.Keys.OrderBy(v => v); }
        }

        public IEnumerable<IProperty> Properties
        {
            get { return _properties.Values; }
        }

        public IProperty Property(string name)
        {
            IProperty property;
            // An unknown name gives null rather than throwing.
            return _properties.TryGetValue(name, out property) ? property : null;
        }
    }
}
