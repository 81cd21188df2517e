using System;
using System.Collections.Generic;
using FenveZa.Properties;
using NLog;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A set of Properties that tell an element what measurement
    /// units to use, the current indexing in the values table
    /// and its translated string.
    /// </summary>
    public class Unit : IUnit
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public Unit(long index, string caption, string tooltip)
        {
            // In the default unchecked context this cast keeps only the low 32 bits, so an index
            // of 4294967297 becomes 1.
            Value = (int)index;
            PropertiesDictionary = new Dictionary<string, IProperty>();

            IProperty property;

            // Plain strings are used here, so the symbol and tooltip are stored as given and are
            // not translated.
            property = new FenveZa.DatabaseClient.StringProperty("UnitSymbol");
            (property as FenveZa.DatabaseClient.StringProperty).Value = caption;
            PropertiesDictionary.Add(property.Name, property);

            property = new FenveZa.DatabaseClient.StringProperty("UnitToolTip");
            (property as FenveZa.DatabaseClient.StringProperty).Value = tooltip;
            PropertiesDictionary.Add(property.Name, property);
        }

        /// <summary>
        /// Private dictionary instance to hold the properties.
        /// </summary>
        private IDictionary<string, IProperty> PropertiesDictionary { get; set; }

        /// <summary>
        /// Create an instance of a Unit object.
        /// </summary>
        /// <param name="unit">the values table row being wrapped.</param>
        /// <param name="device">The owning device for use by translatable strings.</param>
        internal Unit(FenveZa.DatabaseServices.ValueProperties unit, Device device)
        {
            Value = (int)unit.Value;
            PropertiesDictionary = new Dictionary<string, IProperty>();

            // Only translatable strings (type 6) are kept, and a repeated name makes Add throw.
            // They are not hooked to the device's configuration event, so they raise no change
            // when conditions change, although each read still evaluates the conditions again.
            foreach (FenveZa.DatabaseServices.Property databaseProperty in unit.Properties)
            {
                if (databaseProperty.Type == 6)
                {
                    IProperty property = new FenveZa.DatabaseClient.TranslatableStringProperty(databaseProperty, device);
                    PropertiesDictionary.Add(property.Name, property);
                }
            }
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public int Value { get; private set; }

        /// <summary>
        /// Indexer allows programmer to search through Properties inside this node.
        /// </summary>
        /// <param name="name">The name of the property to find.</param>
        /// <returns>The property name requested (or null if it cannot be found).</returns>
        public IProperty Property(string name)
        {
            IProperty property = null;
            // A name that is not found gives null; names are case-sensitive.
            if (PropertiesDictionary.ContainsKey(name))
            {
                property = PropertiesDictionary[name];
            }
            return property;
        }

        /// <summary>
        /// Enumerate the Properties inside this node.
        /// </summary>
        /// <returns>The properties in an IEnumerable collection.</returns>
        public IEnumerable<IProperty> Properties
        {
            get { return (PropertiesDictionary.Values); }
        }
    }
}
