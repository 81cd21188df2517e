using System.Collections.Generic;
using System.Linq;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// A named list of mnemonics (value and texts) from the device database.
    /// </summary>
    internal interface IMnemonics : IPropertyAccessor
    {
        string Name { get; }

        IMnemonic Mnemonic(int value);

        IEnumerable<int> MnemonicList { get; }
    }

    /// <summary>
    /// One mnemonic: its value and its texts.
    /// </summary>
    internal interface IMnemonic : IPropertyAccessor
    {
        int Value { get; }
    }

    /// <summary>
    /// The mnemonics of a device built from a database mnemonic list; the texts of each entry are
    /// read like unit texts (Unit), in the device language.
    /// </summary>
    internal class Mnemonics : IMnemonics
    {
        private readonly Dictionary<int, IMnemonic> _items;
        private readonly Dictionary<string, IProperty> _properties;

        internal Mnemonics(DatabaseMnemonics mnemonics, Device device)
        {
            Name = mnemonics.Name;
            _properties = new Dictionary<string, IProperty>();
            foreach (var databaseProperty in mnemonics.Properties.Where(p => p.Type == PropertyType.String))
            {
                _properties[databaseProperty.Name] = StringProperty.GetProperty(databaseProperty);
            }

            _items = new Dictionary<int, IMnemonic>();
            foreach (var item in mnemonics.Items)
            {
                _items[(int)item.Value] = new Unit(item, device);
            }
        }

        public string Name { get; }

        public IEnumerable<int> MnemonicList => _items.Keys;

        public IEnumerable<IProperty> Properties => _properties.Values;

        public IMnemonic Mnemonic(int value)
        {
            return _items.TryGetValue(value, out var mnemonic) ? mnemonic : null;
        }

        public IProperty Property(string name)
        {
            return _properties.TryGetValue(name, out var property) ? property : null;
        }
    }
}
