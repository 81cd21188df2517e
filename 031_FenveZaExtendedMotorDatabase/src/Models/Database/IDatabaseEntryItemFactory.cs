using FenveZa.ExtendedMotorDatabase.Enums;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Factory class to create database entry items
    /// </summary>
    public interface IDatabaseEntryItemFactory
    {
        /// <summary>
        /// Creates an item that holds several strings under a single name and display name.
        /// </summary>
        IStringCollectionItem CreateStringCollectionItem(string name, string display, System.Collections.Generic.IEnumerable<string> value);

        /// <summary>
        /// Creates an information string item.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="display">The display name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A new <see cref="IInfoStringItem" /></returns>
        IInfoStringItem CreateStringItem(string name, string display, string value);

        /// <summary>
        /// Creates a database parameter item.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="parameterName">The display parameter name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A new <see cref="IParameterItem" /></returns>
        IParameterItem CreateParameterItem(string name, string parameterName, string value);

        /// <summary>
        /// Creates the numeric item.
        /// </summary>
        /// <param name="name">The internal name of the item.</param>
        /// <param name="display">The display name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A new <see cref="IInfoNumericItem" /></returns>
        IInfoNumericItem CreateNumericItem(string name, string display, string value);
    }
}
