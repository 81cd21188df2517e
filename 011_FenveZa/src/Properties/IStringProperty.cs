using System.ComponentModel;

namespace FenveZa.Properties
{
    /// <summary>
    /// Property that must have a text string value
    /// </summary>
    public interface IStringProperty : IProperty, INotifyPropertyChanged
    {
        /// <summary>
        /// BaseValue is read-only and is the value kept for resets.
        /// </summary>
        string Value { get; set; }
        string BaseValue { get; }
    }
}
