/*
 * Holds a parameter database version: a name and number plus filename, schema, time, product and
 * firmware fields. It is created empty, for a product with placeholder values, or from an XML
 * element's Name and Value attributes; Equals compares only Value and ToString returns Name.
 */
using System;
using System.Diagnostics;
using System.Xml.Linq;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    internal class DatabaseVersion : IVersion, IEquatable<IVersion>
    {
        internal DatabaseVersion()
        {
        }

        internal DatabaseVersion(DatabaseProduct product)
        {
            Product = product;
            Name = string.Empty;
            // Value starts at -1, so Equals matches this with any other IVersion also at -1.
            Value = -1;
            this.Filename = string.Empty;
            this.Schema = 0;
        }

        internal DatabaseVersion(XElement element)
        {
            Load(element);
        }

        internal int Schema { get; set; }
        internal DateTime Time { get; set; }
        internal DatabaseProduct Product { get; private set; }
        internal int FirmwareVersion { get; set; }

        private void Load(XElement item)
        {
            // A null element is skipped, leaving Name null and Value 0; a missing attribute throws
            // DeviceServicesException, which logs an error tagged Loading as it is built.
            if (item != null)
            {
                // Attempt to fetch items
                var attribute = item.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                Name = attribute.Value;
                attribute = item.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                // Convert.ToInt32 throws FormatException for non-numeric text such as "v2", and
                // that is not wrapped.
                Value = Convert.ToInt32(attribute.Value);
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        #region IVersion Members

        public bool Equals(IVersion other)
        {
            return other != null && this.Value == other.Value;
        }

        /// <summary>
        /// Gets the actual database filename of the data database.
        /// </summary>
        public string Filename { get; internal set; }

        /// <summary>
        /// Gets the parameter database name for this version.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the parameter database version number.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; internal set; }

        #endregion
    }
}
