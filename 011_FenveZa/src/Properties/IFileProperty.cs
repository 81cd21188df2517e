using System.ComponentModel;

namespace FenveZa.Properties
{
    /// <summary>
    /// Property that must have a filepath value
    /// </summary>
    public interface IFileProperty : IProperty, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds a file path as a plain string.
        /// </summary>
        string Value { get; set; }
        string BaseValue { get; }
    }
}
