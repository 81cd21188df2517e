namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Models the API for modifying (Adding,Removing and Editing) <see cref="IDatabaseEntryItem"/> objects of a <see cref="IDatabaseEntry"/>
    /// </summary>
    public interface IDatabaseEntryModifier
    {
        /// <summary>
        /// Adds the string collection item.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="display">The display.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if editing has succeeded; otherwise <c>false</c>.</returns>
        bool AddStringCollectionItem(string name, string display, System.Collections.Generic.IEnumerable<string> value);

        /// <summary>
        /// Adds the string item.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="display">The display name.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if editing has succeeded; otherwise <c>false</c>.</returns>
        bool AddStringItem(string name, string display, string value);

        /// <summary>
        /// Adds a parameter item.
        /// Parameter string item names are the same as parameter names to ease item mapping.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="parameterName">The display parameter name.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if editing has succeeded; otherwise <c>false</c>.</returns>
        bool AddParameterItem(string name, string parameterName, decimal? value);

        /// <summary>
        /// Adds a parameter item.
        /// Parameter string item names are the same as parameter names to ease item mapping.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="parameterName">The parametrer name.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if editing has succeeded; otherwise <c>false</c>.</returns>
        bool AddParameterItem(string name, string parameterName, string value);

        /// <summary>
        /// Adds a numeric item.
        /// For numeric values that are not parameter specific e.g. Ktn.
        /// The intended value has to be set also in the entry builder as it may not have automatic mapping via name.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if editing has succeeded; otherwise <c>false</c>.</returns>
        bool AddNumericItem(string name, decimal? value);

        /// <summary>
        /// Removes the item with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if editing has succeeded; otherwise <c>false</c>.</returns>
        bool Remove(string name);
    }
}
