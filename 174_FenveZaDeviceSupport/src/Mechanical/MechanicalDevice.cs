/*
 * Holds the items of a motor, feedback or brake entry in a list built from a builder, dropping
 * null items. Items are looked up case-insensitively, either by item name or by the parameter name
 * a parameter item maps to. GetEntryParameters combines the entry's parameter items with the
 * ParameterMapping attributes on the concrete type's properties, and resolves them against a
 * parameter source. ApplyToSource then writes each resolved parameter. The Add methods first check
 * that the entry is custom. They then compare against any existing item, and replace it with a
 * newly created item only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Mechanical;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Base of the motor, feedback and brake entries of the mechanical device database. The entry
    /// is a list of named items read from the database file; only custom entries may be edited
    /// (the Add methods throw <see cref="SystemEntryEditNotAllowedException"/> otherwise) and each
    /// Add reports whether the stored value changed.
    /// </summary>
    public abstract class MechanicalDevice : IMechanicalDevice
    {
        /// <summary>
        /// One converter shared by all entries; it tells whether an entry can give a value for a
        /// parameter.
        /// </summary>
        private static readonly ParameterMappingConverterBase ValueConverter = new ParameterMappingConverterBase();
        private readonly List<IMechanicalDeviceItem> _items;

        protected MechanicalDevice(MechanicalDeviceBuilder builder)
        {
            // Builder items with a null value are dropped. The list's order follows the builder
            // dictionary's enumeration.
            _items = builder.Items.Values.Where(i => i != null).ToList();
            IsCustom = builder.IsCustom;
            IsNew = builder.IsNew;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract MechanicalDeviceType Type { get; }

        /// <summary>
        /// Looked up by case-insensitive name on every read; null when the item is missing.
        /// </summary>
        public string Model => TryFindEntryItemByName("Model", out IMechanicalDeviceItem item) ? item.RawValue : null;

        public string Manufacturer => TryFindEntryItemByName("Manufacturer", out IMechanicalDeviceItem item) ? item.RawValue : null;

        /// <summary>
        /// With manufacturer "Maker" and model "M1" this gives "Maker:M1". A missing part becomes
        /// empty text, as in ":M1".
        /// </summary>
        public virtual string UniqueIdentifier => $"{Manufacturer}:{Model}";

        /// <summary>
        /// A read-only wrapper over the live list, so later Add and Remove calls show through it.
        /// </summary>
        public IEnumerable<IMechanicalDeviceItem> Items => _items.AsReadOnly();

        public bool IsCustom { get; }

        /// <summary>
        /// True for a custom entry created since the database was built or last saved.
        /// </summary>
        public bool IsNew { get; internal set; }

        /// <summary>
        /// Same type and every parameter item present on the other entry with the same raw value.
        /// </summary>
        public virtual bool ParametersEqual(object obj)
        {
            // The check runs one way only: each of this entry's parameter items must exist on the
            // other entry, by item name, with an ordinally equal raw value. Items that only the
            // other entry has are ignored. An entry with no parameter items therefore equals any
            // entry of the same type.
            return obj is IMechanicalDevice entry
                && entry.Type == Type
                && Items.OfType<MechanicalDeviceParameterItem>().All(i => entry.TryFindEntryItemByName(i.Name, out MechanicalDeviceParameterItem o) && o.RawValue == i.RawValue);
        }

        public TItem FindEntryItemByName<TItem>(string name) where TItem : IMechanicalDeviceItem
        {
            if (!TryFindEntryItemByName(name, out TItem value))
            {
                throw new NoDatabaseEntryFoundException(name);
            }

            return value;
        }

        public bool TryFindEntryItemByName<TItem>(string name, out TItem value) where TItem : IMechanicalDeviceItem
        {
            // Only items of type TItem are searched. An item of another type with the same name is
            // skipped, and the first match wins.
            value = _items.OfType<TItem>().FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.InvariantCultureIgnoreCase));
            return value != null;
        }

        protected internal bool TryFindParameterEntry(string parameterName, out MechanicalDeviceParameterItem value)
        {
            // This overload matches on ParameterName, not on the item Name used by
            // TryFindEntryItemByName.
            value = _items.OfType<MechanicalDeviceParameterItem>().FirstOrDefault(i => string.Equals(i.ParameterName, parameterName, StringComparison.InvariantCultureIgnoreCase));
            return value != null;
        }

        protected internal bool TryFindParameterEntry(IEnumerable<string> parameterNames, out MechanicalDeviceParameterItem value)
        {
            value = null;
            // The names are tried in order and the first one found wins; value stays null when
            // none is found.
            foreach (var name in parameterNames)
            {
                if (TryFindParameterEntry(name, out value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An entry needs at least a model and a manufacturer.
        /// </summary>
        public virtual bool ValidateMandatory()
        {
            return !string.IsNullOrEmpty(Model) && !string.IsNullOrEmpty(Manufacturer);
        }

        /// <summary>
        /// The parameters of the source that this entry holds a value for: its parameter items and
        /// the parameters its properties map, where a value can be had from the entry.
        /// </summary>
        public virtual IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source)
        {
            if (source == null)
            {
                return Enumerable.Empty<IParameter>();
            }

            // Public properties of the runtime type, including inherited ones, each contribute the
            // parameter names of their ParameterMapping attributes.
            var mapped = GetType().GetProperties()
                .SelectMany(p => (ParameterMapping[])p.GetCustomAttributes(typeof(ParameterMapping), true))
                .SelectMany(m => m.ParameterNames);
            // Names with empty text are dropped. Duplicates are merged by case-sensitive Distinct,
            // so "Speed" and "speed" both stay. A name is kept only when the source resolves it
            // and the converter reports an OK status. ToList fixes the result before ApplyToSource
            // writes.
            return _items.OfType<MechanicalDeviceParameterItem>().Select(i => i.ParameterName)
                .Concat(mapped)
                .Where(n => !string.IsNullOrEmpty(n))
                .Distinct()
                .Select(source.Parameter)
                .Where(p => p != null && ValueConverter.GetEntryParameterValue(this, p).StatusOk)
                .ToList();
        }

        /// <summary>
        /// Writes the entry's values to the parameters of the source.
        /// </summary>
        public virtual bool ApplyToSource(IDeviceParameterAccessor source)
        {
            // Returns false only for a null source; it returns true even when no parameter was
            // written.
            if (source == null)
            {
                return false;
            }

            foreach (var parameter in GetEntryParameters(source))
            {
                ParameterMapping.SetParameterValueFromDatabaseEntry(this, parameter);
            }

            return true;
        }

        /// <summary>
        /// A null value always counts as a change and is stored as empty raw text. An equal decimal
        /// returns false without touching the list; for example, 1.5 and 1.50 compare equal.
        /// Otherwise every item with that name is removed, of any type, and the new item is
        /// appended.
        /// </summary>
        public bool AddNumericItem(string name, decimal? value)
        {
            CheckEditable(name);
            if (TryFindEntryItemByName(name, out MechanicalDeviceInfoNumericItem item))
            {
                if (value.HasValue && item.Value == value.Value)
                {
                    return false;
                }

                RemoveItem(name);
            }

            // The invariant culture keeps '.' as the decimal separator whatever the current
            // culture.
            string rawValue = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
            AddItem(MechanicalDeviceItem.CreateNumericItem(name, string.Empty, rawValue));
            return true;
        }

        public bool AddParameterItem(string name, string parameterName, decimal? value)
        {
            // Converting to text here hands the change test to the string overload. There 1.50m
            // becomes "1.50", which differs from a stored "1.5".
            return AddParameterItem(name, parameterName, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
        }

        /// <summary>
        /// Items are matched by parameter name; the raw texts are compared, so "1.50" and "1.5"
        /// count as a change.
        /// </summary>
        public bool AddParameterItem(string name, string parameterName, string value)
        {
            CheckEditable(name);
            // Only the matched parameter item is removed, not other items sharing its name. The
            // replacement goes to the end of the list.
            if (TryFindParameterEntry(parameterName, out MechanicalDeviceParameterItem item))
            {
                if (item.RawValue == value)
                {
                    return false;
                }

                _items.Remove(item);
            }

            AddItem(MechanicalDeviceItem.CreateParameterItem(name, parameterName, value));
            return true;
        }

        public bool AddStringCollectionItem(string name, string display, IEnumerable<string> value)
        {
            CheckEditable(name);
            if (TryFindEntryItemByName(name, out MechanicalDeviceStringCollectionItem item))
            {
                // Compares the existing item as a string sequence, in order. value must not be
                // null when an item of that name exists, because SequenceEqual throws
                // ArgumentNullException on a null argument.
                if (item.SequenceEqual(value))
                {
                    return false;
                }

                RemoveItem(name);
            }

            AddItem(MechanicalDeviceItem.CreateStringCollectionItem(name, display, value));
            return true;
        }

        public bool AddStringItem(string name, string display, string value)
        {
            CheckEditable(name);
            if (TryFindEntryItemByName(name, out MechanicalDeviceInfoStringItem item))
            {
                if (item.Value == value)
                {
                    return false;
                }

                RemoveItem(name);
            }

            AddItem(MechanicalDeviceItem.CreateStringItem(name, display, value));
            return true;
        }

        /// <summary>
        /// AddItem and RemoveItem skip CheckEditable, so internal callers can change system
        /// entries.
        /// </summary>
        internal void AddItem(IMechanicalDeviceItem item)
        {
            _items.Add(item);
        }

        internal bool RemoveItem(string name)
        {
            // Removes every item with that name, compared case-insensitively, and reports whether
            // any was removed.
            return _items.RemoveAll(i => string.Equals(i.Name, name, StringComparison.InvariantCultureIgnoreCase)) > 0;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return $"{Manufacturer} {Model}";
        }

        private void CheckEditable(string name)
        {
            // Runs before any comparison, so a system entry throws even when the value would not
            // change.
            if (!IsCustom)
            {
                throw new SystemEntryEditNotAllowedException(name);
            }
        }
    }
}
