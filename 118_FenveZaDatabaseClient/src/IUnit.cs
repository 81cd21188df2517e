namespace FenveZa.DatabaseClient
{
    using FenveZa.Properties;

    /// <summary>
    /// Provides an interface to access a unit string for 
    /// a device's unit parameters.
    /// </summary>
    public interface IUnit : IPropertyAccessor
    {
        /// <summary>
        /// Gets the value of these units.
        /// </summary>
        int Value { get; }
    }
}
