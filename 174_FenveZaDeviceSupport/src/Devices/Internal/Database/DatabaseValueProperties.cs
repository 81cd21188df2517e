/*
 * Pairs a numeric value with the properties parsed from an XML element's Properties/Property
 * children. GetDatabaseValue always parses a fresh instance, and when caching is enabled it
 * returns the instance already stored in the shared Database cache under the same key, so repeated
 * definitions share one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// Database Value Properties - Value And Its Properties
    /// </summary>
    internal record DatabaseValueProperties
    {
        /** Public Functions **/

        internal static DatabaseValueProperties GetDatabaseValue(long value, System.Xml.Linq.XElement element, bool forceOverrideable = false)
        {
            // Parsed before the cache lookup because the key needs the loaded properties; on a
            // cache hit this instance is dropped.
            var unique = new DatabaseValueProperties(value, element, forceOverrideable);

            if (DeviceSupportProvider.CachingEnabled)
            {
                // Value, slash, then property hash codes in order: value 5 with hashes 11 and 22
                // gives "5/11,22".
                var key = string.Format("{0}/{1}", value, string.Join(",", unique.Properties.Select(p => p.GetHashCode())));

                DatabaseValueProperties unique_cached;

                // Lookup and insert under one lock, so concurrent callers with one key share the
                // first stored instance.
                lock (Database.DatabaseValuePropertiesCache)
                {
                    if (!Database.DatabaseValuePropertiesCache.TryGetValue(key, out unique_cached))
                    {
                        unique_cached = unique;
                        Database.DatabaseValuePropertiesCache.Add(key, unique);
                    }
                }

                return unique_cached;
            }
            else
            {
                return unique;
            }
        }

        /** Constructor/Destructor **/

        private DatabaseValueProperties(long value, XElement element, bool forceOverridable)
        {
            // An element without a Properties child keeps this empty list.
            Properties = new List<DatabaseProperty>();
            Value      = value;

            Load(element, forceOverridable);
        }

        /** Load - Load Properties From XML **/

        private void Load(XElement document, bool forceOverrideable)
        {
            var properties = document.Element("Properties");
            if (properties != null)
            {
                var ps = properties.Elements("Property").ToList();
                Properties = new List<DatabaseProperty>(ps.Count());
                foreach (var p in ps)
                {
                    Properties.Add(DatabaseProperty.GetProperty(p, forceOverrideable));
                }
            }
        }

        /** Properties **/

        internal long               Value      { get; private set; }
        internal List<DatabaseProperty> Properties { get; private set; }
    }
}
