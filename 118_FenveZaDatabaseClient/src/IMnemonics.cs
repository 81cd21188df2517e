namespace FenveZa.DatabaseClient
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides an interface to access a mnemonic string for 
    /// a device's unit parameters.
    /// </summary>
    internal interface IMnemonics : FenveZa.Properties.IPropertyAccessor
    {
        /// <summary>
        /// Gets the name of these units.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the unit object for a particular unit value.
        /// </summary>
        /// <param name="value">The mnemonic value </param>
        /// <returns>The associated mnemonic, or a new 
        /// one if none matches to the desired value.</returns>
        /// <exception cref="KeyNotFoundException">A mnemonic does not exist</exception>
        IMnemonic Mnemonic(int value);

        /// <summary>
        /// Gets the list of valid values.
        /// </summary>
        IEnumerable<int> MnemonicList { get; }
    }
}
