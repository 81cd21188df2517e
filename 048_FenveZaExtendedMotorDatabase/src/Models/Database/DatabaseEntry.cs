using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.Mechanical;
using FenveZa.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Base class for all database entries: motors, feedback devices and brakes. The entry holds the
    /// items its builder collected; only custom entries can be changed, through <see cref="Modifier"/>.
    /// </summary>
    public abstract class DatabaseEntry : IDatabaseEntry, IMechanicalDevice
    {
        private static readonly ParameterMappingConverterBase ValueConverter = new ParameterMappingConverterBase();
        private readonly List<IDatabaseEntryItem> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseEntry"/> class from the builder's items.
        /// </summary>
        protected DatabaseEntry(IDatabaseEntryBuilder builder)
        {
            _items = builder.Items.Values.Where(i => i != null).ToList();
            IsCustom = builder.IsCustom;
            IsNew = builder.IsNew;
            EntryModifier = new DatabaseEntryModifier(this);
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        public abstract DatabaseEntryType Type { get; }

        /// <summary>
        /// The mechanical device types have the same values as the database entry types.
        /// </summary>
        MechanicalDeviceType IMechanicalDevice.Type => (MechanicalDeviceType)Type;

        /// <inheritdoc />
        public string Model => TryFindEntryItemByName("Model", out IDatabaseEntryItem item) ? item.RawValue : null;

        /// <inheritdoc />
        public string Manufacturer => TryFindEntryItemByName("Manufacturer", out IDatabaseEntryItem item) ? item.RawValue : null;

        /// <summary>
        /// Manufacturer and model form the primary key of an entry.
        /// </summary>
        public virtual string UniqueIdentifier => $"{Manufacturer}:{Model}";

        /// <inheritdoc />
        public IEnumerable<IDatabaseEntryItem> Items => _items.AsReadOnly();

        /// <summary>The core SDK's view of the items: those that are its mechanical device items.</summary>
        IEnumerable<IMechanicalDeviceItem> IMechanicalDevice.Items => _items.OfType<IMechanicalDeviceItem>();

        /// <inheritdoc />
        public IDatabaseEntryModifier Modifier => EntryModifier;

        /// <summary>
        /// Gets the modifier used by the derived entries to change their items.
        /// </summary>
        protected DatabaseEntryModifier EntryModifier { get; }

        /// <inheritdoc />
        public bool IsCustom { get; }

        /// <inheritdoc />
        public bool IsNew { get; internal set; }

        /// <inheritdoc />
        public virtual bool ParametersEqual(object other)
        {
            return other is IDatabaseEntry entry
                && entry.Type == Type
                && Items.OfType<IParameterItem>().All(i => entry.TryFindEntryItemByName(i.Name, out IParameterItem o) && o.RawValue == i.RawValue);
        }

        /// <inheritdoc />
        public TEntryType FindEntryItemByName<TEntryType>(string name) where TEntryType : IDatabaseEntryItem
        {
            if (!TryFindEntryItemByName(name, out TEntryType value))
            {
                throw new Exceptions.NoDatabaseEntryFoundException(name);
            }

            return value;
        }

        /// <inheritdoc />
        public bool TryFindEntryItemByName<TEntryType>(string name, out TEntryType value) where TEntryType : IDatabaseEntryItem
        {
            value = _items.OfType<TEntryType>().FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.InvariantCultureIgnoreCase));
            return value != null;
        }

        /// <summary>
        /// Finds the parameter item for the given drive parameter name.
        /// </summary>
        protected internal bool TryFindParameterEntry(string parameterName, out IParameterItem value)
        {
            value = _items.OfType<IParameterItem>().FirstOrDefault(i => string.Equals(i.ParameterName, parameterName, StringComparison.InvariantCultureIgnoreCase));
            return value != null;
        }

        /// <summary>
        /// Finds the parameter item for the first of the given drive parameter names the entry holds.
        /// </summary>
        protected internal bool TryFindParameterEntry(IEnumerable<string> parameterNames, out IParameterItem value)
        {
            value = null;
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
        /// Model and manufacturer are mandatory for every entry.
        /// </summary>
        public virtual bool ValidateMandatory()
        {
            return !string.IsNullOrEmpty(Model) && !string.IsNullOrEmpty(Manufacturer);
        }

        /// <inheritdoc />
        public virtual IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source)
        {
            if (source == null)
            {
                return Enumerable.Empty<IParameter>();
            }

            var mapped = GetType().GetProperties()
                .SelectMany(p => (ParameterMapping[])p.GetCustomAttributes(typeof(ParameterMapping), true))
                .SelectMany(m => m.ParameterNames);
            return _items.OfType<IParameterItem>().Select(i => i.ParameterName)
                .Concat(mapped)
                .Where(n => !string.IsNullOrEmpty(n))
                .Distinct()
                .Select(source.Parameter)
                .Where(p => p != null && ValueConverter.GetEntryParameterValue(this, p).StatusOk)
                .ToList();
        }

        /// <summary>
        /// Writes the entry's values to the matching parameters of the source.
        /// </summary>
        public virtual bool ApplyToSource(IDeviceParameterAccessor source)
        {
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

        /// <inheritdoc />
        public virtual bool EntryMatches(IDeviceParameterAccessor source)
        {
            var parameters = GetEntryParameters(source).ToList();
            return parameters.Any()
                && parameters.All(p => ParameterMappingConverterBase.CoerceDatabaseValue(p, ValueConverter.GetEntryParameterValue(this, p)) == p.Value);
        }

        internal void AddItem(IDatabaseEntryItem item)
        {
            _items.Add(item);
        }

        internal bool RemoveItem(string name)
        {
            return _items.RemoveAll(i => string.Equals(i.Name, name, StringComparison.InvariantCultureIgnoreCase)) > 0;
        }

        internal bool RemoveParameterItem(IParameterItem item)
        {
            return _items.Remove(item);
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/>.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{Manufacturer} {Model}";
        }
    }
}
