/*
 * Builds named enum entries either from an XML element's attributes or from a given value and
 * name. When the provider enables caching, both factories return one shared instance per name and
 * value pair, kept in a global dictionary under a lock. Equality looks only at the number.
 */
using FenveZa.Parameters;
using System;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    public class DatabaseEnum : IEnum, IEquatable<IEnum>
    {
        private DatabaseEnum(XElement element)
        {
            Load(element);
        }

        private DatabaseEnum(long value, string name)
        {
            Value = value;
            Name = name;
        }

        /// <summary>
        /// The element is parsed before the cache is touched, so a bad Value throws first; the
        /// first instance stored under a key is what later equal elements receive.
        /// </summary>
        internal static DatabaseEnum GetEnum(XElement element)
        {
            var eEnum = new DatabaseEnum(element);

            var key = CreateKey(eEnum);

            if (DeviceSupportProvider.CachingEnabled)
            {
                // Use cached enums if possible
                lock (Database.DatabaseEnumCache)
                {
                    DatabaseEnum dbEnum;

                    // The lookup and Add share one lock, so two threads with the same key cannot
                    // both insert; Add throws on a duplicate key.
                    if (Database.DatabaseEnumCache.TryGetValue(key, out dbEnum))
                        // Use the enum from the cache
                        return dbEnum;

                    // Use the NEW enum and cache it
                    Database.DatabaseEnumCache.Add(key, eEnum);
                }
            }
            // Use the NEW enum
            return eEnum;
        }

        /// <summary>
        /// Uses the same cache as the XML overload, so matching name and value return the same
        /// object whichever way they arrive.
        /// </summary>
        internal static DatabaseEnum GetEnum(long value, string name)
        {
            var eEnum = new DatabaseEnum(value, name);

            var key = CreateKey(eEnum);

            if (DeviceSupportProvider.CachingEnabled)
            {
                // Use cached enums if possible
                lock (Database.DatabaseEnumCache)
                {
                    if (Database.DatabaseEnumCache.TryGetValue(key, out var dbEnum))
                        // Use the enum from the cache
                        return dbEnum;

                    // Use the NEW enum and cache it
                    Database.DatabaseEnumCache.Add(key, eEnum);
                }
            }
            // Use the NEW enum
            return eEnum;
        }

        /// <summary>
        /// Name and value joined by a slash, e.g. Name "Low" and Value 3 give "Low/3"; a null name
        /// gives "/3".
        /// </summary>
        private static string CreateKey(IEnum dbEnum)
        {
            var key = $"{dbEnum.Name}/{dbEnum.Value}";
            return key;
        }

        private void Load(XElement element)
        {
            Name = element.Attribute("Name")?.Value;

            var value = element.Attribute("Value")?.Value;
            // A missing or blank Value leaves Value at 0; otherwise the text must parse as an
            // unsigned 32-bit number, so a negative number throws.
            if (!string.IsNullOrWhiteSpace(value))
                Value = Convert.ToUInt32(value);
        }

        public override string ToString()
        {
            return Name;
        }

        public string Name { get; private set; }
        public long Value { get; private set; }

        public bool Equals(IEnum other)
        {
            // Entries with different names but the same number count as equal.
            return other != null && Value == other.Value; // assuming unique values
        }
    }
}
