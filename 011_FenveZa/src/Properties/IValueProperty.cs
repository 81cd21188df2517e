using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Properties
{
    /// <summary>
    /// Property whose value can be of any type
    /// </summary>
    public interface IValueProperty : IProperty, INotifyPropertyChanged
    {
        /// <summary>
        /// The value can be of any type, so its setter takes the general PValue.
        /// </summary>
        PValue Value { get; set; }
        PValue BaseValue { get; }
        /// <summary>
        /// Mnemonic lookups are by name.
        /// </summary>
        IEnumerable<IEnum> MnemonicList(string name);
        string MnemonicValue(string name);
    }
}
