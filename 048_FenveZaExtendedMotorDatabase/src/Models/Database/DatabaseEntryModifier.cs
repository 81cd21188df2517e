/*
 * Changes the items of one DatabaseEntry, and only when that entry is custom; every public method
 * throws SystemEntryEditNotAllowedException otherwise. Each Add method first looks for an existing
 * item. If the value is unchanged it returns false and leaves the entry alone. If the value
 * differs it removes the old item and adds a new one from the factory, then returns true. An item
 * is replaced rather than edited in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenveZa.ExtendedMotorDatabase.Exceptions;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    public class DatabaseEntryModifier : IDatabaseEntryModifier
    {
        public DatabaseEntryModifier(DatabaseEntry entry)
        {
            _entry = entry;
        }

        #region Numeric Items
        public bool AddNumericItem(string name, decimal? value)
        {
            if (!_entry.IsCustom)
                throw new SystemEntryEditNotAllowedException(name);

            // Lookup is by item name. A null value never equals the stored decimal, so an existing
            // item is always replaced with an empty raw value in that case.
            if (_entry.TryFindEntryItemByName(name, out IInfoNumericItem item))
            {
                if (item.Value == value)
                    return false;

                Remove(name);
            }

            // Invariant culture keeps the decimal point a period, for example 1.5 becomes "1.5".
            // This matches the invariant parse in InfoNumericItem.Value.
            string rawValue = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;

            _entry.AddItem(_factory.CreateNumericItem(name, string.Empty, rawValue));
            return true;
        }

        #endregion

        #region Parameter Items

        /// <summary>
        /// Formats the decimal the same way as AddNumericItem, then uses the string overload so
        /// both overloads share one check-and-replace path.
        /// </summary>
        public bool AddParameterItem(string name, string parameterName, decimal? value)
        {
            string val = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;

            return AddParameterItem(name, parameterName, val);
        }

        public bool AddParameterItem(string name, string parameterName, string value)
        {
            if (!_entry.IsCustom)
                throw new SystemEntryEditNotAllowedException(name);

            // This lookup is by parameter name, not item name, so the old item is removed by
            // reference. Its name may differ from the new one.
            if (_entry.TryFindParameterEntry(parameterName, out IParameterItem item))
            {
                // The comparison is on raw strings, so "1.50" and "1.5" count as different and
                // cause a replacement.
                if (item.RawValue == value)
                    return false;

                Remove(item);
            }

            _entry.AddItem(_factory.CreateParameterItem(name, parameterName, value));
            return true;
        }

        #endregion

        #region String Collection Items

        /// <summary>
        /// Addeds the string collection item.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="display">The display.</param>
        /// <param name="value">The value.</param>
        public bool AddStringCollectionItem(string name, string display, IEnumerable<string> value)
        {
            if (!_entry.IsCustom)
                throw new SystemEntryEditNotAllowedException(name);

            if (_entry.TryFindEntryItemByName(name, out IStringCollectionItem item))
            {
                // Comparison is ordered: {"a","b"} against {"b","a"} is a change.
                if (item.SequenceEqual(value))
                    return false;

                Remove(name);
            }

            _entry.AddItem(_factory.CreateStringCollectionItem(name, display, value));
            return true;
        }

        #endregion

        #region String Items
        /// <summary>
        /// Add a string item to the database entry.
        /// </summary>
        public bool AddStringItem(string name, string display, string value)
        {
            if (!_entry.IsCustom)
                throw new SystemEntryEditNotAllowedException(name);

            if (_entry.TryFindEntryItemByName(name, out IInfoStringItem item))
            {
                if (item.Value == value)
                    return false;

                Remove(name);
            }

            _entry.AddItem(_factory.CreateStringItem(name, display, value));
            return true;
        }
        #endregion

        /// <summary>
        /// Returns whatever the entry's RemoveItem reports, and the Add methods ignore that result.
        /// </summary>
        public bool Remove(string name)
        {
            if (!_entry.IsCustom)
                throw new SystemEntryEditNotAllowedException(name);

            return _entry.RemoveItem(name);
        }

        private bool Remove(IParameterItem item)
        {
            if (!_entry.IsCustom)
                throw new SystemEntryEditNotAllowedException(item.Name);

            return _entry.RemoveParameterItem(item);
        }

        private readonly DatabaseEntry _entry;
        private readonly IDatabaseEntryItemFactory _factory = new DatabaseEntryItemFactory();
    }
}
