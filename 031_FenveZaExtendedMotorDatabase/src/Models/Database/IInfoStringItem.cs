namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// String based database entry item
    /// </summary>
    public interface IInfoStringItem : IDatabaseEntryItem
    {
        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        string Value { get; set; }
    }
}
