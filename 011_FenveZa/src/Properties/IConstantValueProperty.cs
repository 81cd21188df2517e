using System.ComponentModel;
using FenveZa.Parameters.Values;

namespace FenveZa.Properties
{
    /// <summary>
    /// Property that must have a fixed value with a constant data type
    /// </summary>
    public interface IConstantValueProperty : IProperty, INotifyPropertyChanged
    {
        /// <summary>
        /// Read-only: a constant property cannot be assigned.
        /// </summary>
        PValue Value { get; }
        PValue BaseValue { get; }
    }
}
