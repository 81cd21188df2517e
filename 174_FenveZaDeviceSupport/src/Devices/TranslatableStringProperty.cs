/*
 * Provides a string property whose database value is a numeric text id, resolved to text through
 * the owning device's Text lookup. Conditions on the record can select a different id through
 * Device.EvaluateConditions, so the text can change with the device configuration. Instances with
 * fixed values are cached under the record key plus the current language LCID, so different
 * languages never share an instance. A cached instance keeps the device it was first created with,
 * so every holder resolves text through that device.
 */
using System;

using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    internal class TranslatableStringProperty : PropertyBase, IStringProperty
    {
        private string _value;

        private int BaseStringId { get; }

        private TranslatableStringProperty(DatabaseProperty property, Device device) 
            : base(property)
        {
            Device = device;
            _value = string.Empty;
            Overridden = false;
            // Parsed once at construction; Convert.ToInt32 throws FormatException if the stored
            // value is not numeric.
            BaseStringId = Convert.ToInt32(DatabaseProperty.Value);
        }

        internal static TranslatableStringProperty GetProperty(DatabaseProperty property, Device device)
        {
            if (property.HasFixedValue)
            {
                // Properties having fixed values will be common around all slots.
                // Attempt to share the object if only for memory usage purposes.
                // Must id be language specific also
                string key = string.Format("{0}/{1}", property.Key, DeviceSupportProvider.LanguageLCID);
                lock (Database.TranslatableStringPropertyCache)
                {
                    if (!Database.TranslatableStringPropertyCache.TryGetValue(key, out TranslatableStringProperty result))
                    {
                        result = new TranslatableStringProperty(property, device);
                        Database.TranslatableStringPropertyCache.Add(key, result);
                    }
                    return result;
                }
            }
            return new TranslatableStringProperty(property, device);
        }

        ///Device On which the property is going to be anchored...
        private Device Device { get; }
        /// <summary>
        /// Parses the stored id again on every read, and a non-null condition result replaces it.
        /// For example, a stored "100" with a condition that yields 250 gives Id 250.
        /// </summary>
        internal int Id
        {
            get
            {
                int baseId = Convert.ToInt32(DatabaseProperty.Value);
                if (DatabaseProperty.Conditions.Count > 0)
                {
                    // Evaluate property conditions
                    DatabaseExpression result = Device.EvaluateConditions(DatabaseProperty.Conditions);
                    if (result != null)
                    {
                        baseId = Convert.ToInt32(result.Value);
                    }
                }
                return baseId;
            }
        }

        public override string ToString()
        {
            return Value;
        }

        public string Value
        {
            get
            {
                if (Overridden)
                {
                    return _value;
                }

                // A conditional result is shown as text for its id; when no condition gives a
                // result, the unconditional base text is used.
                if (DatabaseProperty.Conditions.Count > 0)
                {
                    // Evaluate property conditions
                    DatabaseExpression result = Device.EvaluateConditions(DatabaseProperty.Conditions);
                    if (result != null)
                    {
                        return Device.Text(Convert.ToInt32(result.Value));
                    }
                    else
                    {
                        return BaseValue;
                    }
                }

                return BaseValue;
            }
            set
            {
                // Only allow overriding of value if property is readonly.
                if (Overridable)
                {
                    // The override flag is checked against the text for the current
                    // condition-chosen id, not against BaseValue. Assigning the currently resolved
                    // text therefore clears the override.
                    Overridden = value != Device.Text(Id);
                    // Unlike StringProperty, the event fires only when the stored override text
                    // actually changes.
                    if (_value != value)
                    {
                        _value = value;
                        RaisePropertyChanged(Name);
                    }
                }
            }
        }

        public string BaseValue
        {
            get
            {
                return Device.Text(BaseStringId);
            }
        }

    }
}
