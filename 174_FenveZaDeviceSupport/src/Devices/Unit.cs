/*
 * Represents a unit value built from a database value record for a device, together with its
 * translatable string properties. The record's value is converted to an int. Only
 * TranslatableString properties are kept, so Property returns null for any other name. Unlike
 * slots, units attach no change listeners, even to properties that have conditions.
 */
using System.Collections.Generic;

using NLog;

using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Properties;
using FenveZa.Devices;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices
{
    internal class Unit : IUnit, IMnemonic
    {
        internal Unit(DatabaseValueProperties unit, Device device)
        {
            Value = (int)unit.Value;

            PropertiesDictionary = new Dictionary<string, IProperty>(unit.Properties.Count);
            foreach (var databaseProperty in unit.Properties)
            {
                // Properties of other types are skipped, and a duplicate name makes Dictionary.Add
                // throw.
                if (databaseProperty.Type == PropertyType.TranslatableString)
                {
                    IProperty p = TranslatableStringProperty.GetProperty(databaseProperty, device);
                    PropertiesDictionary.Add(p.Name, p);
                }
            }
        }

        private IDictionary<string, IProperty> PropertiesDictionary { get; }

        public int Value { get; }

        public IProperty Property(string name)
        {
            if (PropertiesDictionary.TryGetValue(name, out IProperty property))
            {
                return property;
            }
            return null;
        }

        public IEnumerable<IProperty> Properties
        {
            get { return PropertiesDictionary.Values; }
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
