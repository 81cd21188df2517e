/*
 * Provides a string property whose value comes from its database record and can be overridden at
 * run time when the property is Overridable. Properties with fixed values are shared through
 * Database.StringPropertyCache, keyed by the record key, so one instance can serve many slots and
 * an override on it is seen by every holder. Reset restores the database value and clears the
 * override.
 */
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    internal class StringProperty : PropertyBase, IStringProperty
    {
        private string _value;

        private StringProperty(DatabaseProperty property)
            : base(property)
        {
            _value = string.Empty;
        }

        internal StringProperty(string name, string value)
            : base(DatabaseProperty.GetProperty(name, PropertyType.String, value, true))
        {
            // A new property starts with no override and reports the database value.
            Overridden = false;
            _value = string.Empty;
        }



        /// <summary>
        /// Fixed-value records are cached under a lock, so concurrent callers with the same key get
        /// the same instance. Other records always get a new instance.
        /// </summary>
        internal static StringProperty GetProperty(DatabaseProperty property)
        {
            StringProperty temp;
            if (property.HasFixedValue)
            {
                // Properties having fixed values will be common around all slots.
                // Attempt to share the object if only for memory usage purposes.
                string key = property.Key;
                lock (Database.StringPropertyCache)
                {
                    if (!Database.StringPropertyCache.TryGetValue(key, out temp))
                    {
                        temp = new StringProperty(property);
                        Database.StringPropertyCache.Add(key, temp);
                    }
                }
            }
            else
            {
                temp = new StringProperty(property);
            }
            return temp;
        }

        /// <summary>
        /// The temporary instance is built only to work out the cache key. On a cache miss a
        /// second, new instance is stored and returned in its place.
        /// </summary>
        internal static StringProperty GetProperty(string name, string value)
        {
            var temp = new StringProperty(name, value);
            if (DeviceSupportProvider.CachingEnabled)
            {
                // String properties having fixed values will be common around all slots.
                // Attempt to share the object if only for memory usage purposes.
                string key = temp.DatabaseProperty.Key;
                lock (Database.StringPropertyCache)
                {
                    if (!Database.StringPropertyCache.TryGetValue(key, out StringProperty property))
                    {
                        property = new StringProperty(name, value);
                        Database.StringPropertyCache.Add(key, property);
                    }
                    return property;
                }
            }
            return temp;
        }

        public override string ToString()
        {
            return Value;
        }

        public string Value
        {
            get
            {
                // While a value is not overridden, reads go straight to the record, so _value is
                // ignored.
                if (Overridden)
                {
                    return _value;
                }
                return BaseValue;
            }
            set
            {
                // Only allow overriding of value if property is readonly.
                if (Overridable)
                {
                    _value = value;
                    // Assigning the base value clears the override. For example, with base "A",
                    // setting "B" gives Overridden true; Reset sets "A" back and Overridden
                    // becomes false.
                    Overridden = value != BaseValue;
                    // The change event fires on every accepted assignment, even when the value is
                    // unchanged. When Overridable is false, assignments are ignored silently.
                    RaisePropertyChanged(Name);
                }
            }
        }

        public string BaseValue
        {
            get
            {
                return DatabaseProperty.Value;
            }
        }

        public override void Reset()
        {
            Value = BaseValue;
        }
    }
}
