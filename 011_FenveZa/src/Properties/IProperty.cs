/*
 * A named, typed property that can be marked overridable or overridden, can be reset, and raises
 * change notifications.
 */
using System;
using System.ComponentModel;

namespace FenveZa.Properties
{
    /// <summary>
    /// Generic configurable property
    /// </summary>
    public interface IProperty : INotifyPropertyChanged
    {
        string Name { get; }
        PropertyType Type { get; }
        bool Overridable { get; }
        bool Overridden { get; }
        void Reset();
    }
}
