namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Provides an interface to access a mnemonic string for 
    /// a device's unit parameters.
    /// </summary>
    internal interface IMnemonic : FenveZa.Properties.IPropertyAccessor
    {
        /// <summary>
        /// Gets the value of these units.
        /// </summary>
        int Value { get; }
    }
}
