using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Models an entry in the device database
    /// </summary>
    public interface IDatabaseEntry : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the database entry type.
        /// </summary>
        /// <value>The type.</value>
        DatabaseEntryType Type { get; }

        /// <summary>
        /// Gets the model/catalog number/part number.
        /// </summary>
        /// <value>The model.</value>
        string Model { get; }

        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <value>The manufacturer.</value>
        string Manufacturer { get; }

        /// <summary>
        /// Gets the unique identifier for the database entry.
        /// This is to allow multiple database entries to be added for the same model e.g. SCSLMAHXXX10123
        /// </summary>
        /// <value>The unique identifier of the entry.</value>
        string UniqueIdentifier { get; }

        /// <summary>
        /// Gets the items of this database entry.
        /// </summary>
        /// <value>The items.</value>
        IEnumerable<IDatabaseEntryItem> Items { get; }

        /// <summary>
        /// Gets the API for modifying (Adding,Removing and Editing) <see cref="IDatabaseEntryItem" /> objects of this <see cref="IDatabaseEntry" />
        /// </summary>
        /// <value>The modifier.</value>
        IDatabaseEntryModifier Modifier { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is custom.
        /// </summary>
        /// <value><c>true</c> if this instance is custom; otherwise, <c>false</c>.</value>
        bool IsCustom { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is new; otherwise, <c>false</c>.
        /// </value>
        bool IsNew { get; }

        /// <summary>
        /// Determines whether the parameters of this instance are the same as the specified entry.
        /// This does not take any xml data into account, and only compares the parameters.
        /// In addition, if the passed object is a class that implements <see cref="IDatabaseEntry" /> the Unique ID is not checked
        /// </summary>
        /// <param name="other">The other <see cref="object" /> to compare this instance to.</param>
        /// <returns><c>true</c> if this instance has the same parameters as the specified other; otherwise, <c>false</c>.</returns>
        bool ParametersEqual(object other);

        /// <summary>
        /// Finds the entry item by name.
        /// </summary>
        /// <typeparam name="TEntryType">The type of entry you wish to retrieve, e.g. <see cref="IParameterItem" />.</typeparam>
        /// <param name="name">The name of the item.</param>
        /// <returns>
        /// An <see cref="IDatabaseEntryItem" /> with the specified name.
        /// </returns>
        TEntryType FindEntryItemByName<TEntryType>(string name) where TEntryType : IDatabaseEntryItem;

        /// <summary>
        /// Finds the entry item by name.
        /// </summary>
        /// <typeparam name="TEntryType">The type of the entry type.</typeparam>
        /// <param name="name">The name.</param>
        /// <param name="value">The output value.</param>
        /// <returns>
        /// <c>true</c> if value exists; <c>false</c> otherwise.
        /// </returns>
        bool TryFindEntryItemByName<TEntryType>(string name, out TEntryType value) where TEntryType : IDatabaseEntryItem;

        /// <summary>
        /// Checks that all of the mandatory items are present in the entry
        /// </summary>
        /// <returns><c>true</c> if all mandatory items are present; otherwise <c>false</c></returns>
        bool ValidateMandatory();

        /// <summary>
        /// Gets an enumeration of the parameters from this entry present on the specified device parameter accessor
        /// </summary>
        /// <returns>An enumeration of the parameters from this entry, where the specified device parameter accessor has a parameter with the same name</returns>
        IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source);

        /// <summary>
        /// Saves this instance from the specified source.
        /// </summary>
        /// <param name="source">The source from which the parameters are saved to the entry.</param>
        /// <returns><c>true</c> if the save operation was successful; otherwise <c>false</c></returns>
        bool ApplyToSource(IDeviceParameterAccessor source);

        /// <summary>
        /// Checks if this entry matches a previously entered source.
        /// </summary>
        /// <param name="source">The Device Parameter Accessor to check the currently loaded entry from.</param>
        /// <returns>
        ///   <c>true</c> if the entry matches the previously entered; <c>false</c> otherwise.
        /// </returns>
        bool EntryMatches(IDeviceParameterAccessor source);
    }

    /// <summary>
    /// Collects the manufacturer, model and items of an entry before Build creates the entry; the
    /// source argument to Build is optional.
    /// </summary>
    public interface IDatabaseEntryBuilder
    {
        DatabaseEntryType EntryType { get; }

        string Manufacturer { get; set; }
        
        string Model { get; set; }
        /// <summary>
        /// Items are keyed by name, so adding an item with a name already present replaces the
        /// earlier one.
        /// </summary>
        IDictionary<string, IDatabaseEntryItem> Items { get; set; }

        bool IsCustom { get; }

        bool IsNew { get; }

        IDatabaseEntryItemFactory ItemsFactory { get; }

        IDatabaseEntry Build(IDeviceParameterAccessor source = null);
    }
}
