using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.Properties
{
    /// <summary>
    /// Property whose value must be one from a list of IEnums
    /// </summary>
    public interface IListProperty : IProperty, INotifyPropertyChanged
    {
        /// <summary>
        /// The value is meant to be one of the entries in List.
        /// </summary>
        IEnum Value { get; set; }
        IEnumerable<IEnum> List { get; }
    }
}
