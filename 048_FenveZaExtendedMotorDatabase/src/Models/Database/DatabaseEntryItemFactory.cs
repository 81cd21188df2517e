using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ExtendedMotorDatabase.Exceptions;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Service to create items used for my database entries
    /// </summary>
    [Export(typeof(IDatabaseEntryItemFactory))]
    internal class DatabaseEntryItemFactory : IDatabaseEntryItemFactory
    {
        /// <summary>
        /// Creates a numeric item, this becomes an AdditinalInfo node when db entry is serialized.
        /// </summary>
        /// <param name="value">Use Decinmal.ToString() to translate a decimal to a valid raw string value</param>
        public IInfoNumericItem CreateNumericItem(string name, string display, string value)
        {
            // Only the name is checked; a null or empty value is allowed and stored as is.
            if (string.IsNullOrEmpty(name) )
            {
                throw new MinimumDatabaseEntryInfoException(new List<string>{"name", });
            }

            return new InfoNumericItem {Name = name, DisplayName = display, RawValue = value};
        }

        /// <summary>
        /// Creates the parameter item, this becomes a Parameter node when the db entry is serialized
        /// </summary>
        public IParameterItem CreateParameterItem(string name, string parameterName, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new MinimumDatabaseEntryInfoException(new List<string> { "name", });
            }

            // Parameter name is not checked, so an item may have a null parameter name.
            return new ParameterItem { Name = name,  ParameterName = parameterName, RawValue = value };
        }

        /// <summary>
        /// Creates the string collection item.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="display">The display.</param>
        /// <param name="value">The value.</param>
        public IStringCollectionItem CreateStringCollectionItem(
            string name,
            string display,
            IEnumerable<string> value)
        {
            // A null list is rejected here because the StringCollection constructor would throw on
            // AddRange; an empty list is allowed.
            if (string.IsNullOrEmpty(name) || value == null)
            {
                throw new MinimumDatabaseEntryInfoException(new List<string> { "name", "value" });
            }

            // The display argument is not stored on a string collection item.
            return new StringCollection(value) { Name = name };
        }

        /// <summary>
        /// Creates the string item.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="display">The display.</param>
        /// <param name="value">The value.</param>
        public IInfoStringItem CreateStringItem(string name, string display, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new MinimumDatabaseEntryInfoException(new List<string> { "name", });
            }

            return new InfoStringItem {Name = name, DisplayName = display, RawValue = value };
        }
    }
}
