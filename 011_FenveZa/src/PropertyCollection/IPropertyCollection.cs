/*
 * A store of PropertyItem entries keyed by name: callers can test for an entry, fetch it, read its
 * value as a string, set it, or remove it. One GetPropertyValue overload takes a fallback string,
 * and one SetProperty overload takes an extra persistence flag.
 */
using System.Collections.Generic;
using FenveZa.Parameters;

namespace FenveZa.PropertyCollection
{
    /// <summary>
    /// Collection of PropertyItems
    /// </summary>
    public interface IPropertyCollection
    {
        IEnumerable<PropertyItem> PropertyCollection { get; }

        bool HasProperty(string name);
        PropertyItem GetProperty(string name);
        string GetPropertyValue(string name);
        string GetPropertyValue(string name, string defaultValue);
        void SetProperty(PropertyItem property);
        void SetProperty(string name, string value);
        void SetProperty(string name, string value, bool persistant);
        bool RemoveProperty(string name);
    }
}
