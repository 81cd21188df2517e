namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Base class for items stored in a database file. The xml schema uses these interfaces to group items into suitable classes.
    /// </summary>
    public interface IDatabaseEntryItem
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of the item.</value>
        string Name { get; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        string GroupName { get; }

        /// <summary>
        /// Gets the raw value.
        /// </summary>
        /// <value>The raw value.</value>
        string RawValue { get; }
    }
}
