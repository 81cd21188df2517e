namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// A class to hold information generic items of an entry, e.g. Torque Constant (Ktn)
    /// </summary>
    public interface IInfoNumericItem : IDatabaseEntryItem
    {
        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        string DisplayName { get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        decimal Value { get; set; }
    }
}
