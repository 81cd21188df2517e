/*
 * Holds one integer value of a mnemonic set together with its text properties. It is built either
 * from a database entry or as a bare value with no texts. The static TextProperties filter is
 * shared with Group: it turns a database property list into a name-keyed dictionary of string,
 * translatable-string and file wrappers, and binds the last two to the device.
 */
using System.Collections.Generic;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The texts (caption, tooltip, help) of one value of a mnemonic set.
    /// </summary>
    internal class Mnemonic : IMnemonic
    {
        private readonly IDictionary<string, IProperty> _properties;

        internal Mnemonic(FenveZa.DatabaseServices.ValueProperties item, Device device)
        {
            Value = (int)item.Value;
            _properties = TextProperties(item.Properties, device);
        }

        /// <summary>
        /// Bare value: Properties is empty and Property always returns null.
        /// </summary>
        internal Mnemonic(int value)
        {
            Value = value;
            _properties = new Dictionary<string, IProperty>();
        }

        /// <summary>
        /// Keeps the strings, translatable strings and files of a database property list.
        /// </summary>
        internal static IDictionary<string, IProperty> TextProperties(IEnumerable<FenveZa.DatabaseServices.Property> properties, Device device)
        {
            var result = new Dictionary<string, IProperty>();
            // A null list throws here; an empty list gives an empty dictionary.
            foreach (var property in properties)
            {
                // The stored type is compared as an int against PropertyType values; unmatched
                // types are skipped.
                if (property.Type == (int)PropertyType.String)
                {
                    // Indexer assignment means a duplicate name keeps the last property instead of
                    // throwing as Add would.
                    result[property.Name] = new StringProperty(property);
                }
                else if (property.Type == (int)PropertyType.TranslatableString)
                {
                    // Only translatable strings and files take the device.
                    result[property.Name] = new TranslatableStringProperty(property, device);
                }
                else if (property.Type == (int)PropertyType.File)
                {
                    result[property.Name] = new FileProperty(property, device);
                }
            }
            return result;
        }

        public int Value { get; private set; }

        public IEnumerable<IProperty> Properties
        {
            get { return _properties.Values; }
        }

        public IProperty Property(string name)
        {
            IProperty property;
            return _properties.TryGetValue(name, out property) ? property : null;
        }
    }
}
