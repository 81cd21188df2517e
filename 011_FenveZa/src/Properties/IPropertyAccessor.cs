/*
 * Exposes a set of properties as a whole list and by name.
 */
using System.Collections.Generic;

namespace FenveZa.Properties
{
    /// <summary>
    /// Returns properties
    /// </summary>
    public interface IPropertyAccessor
    {
        IEnumerable<IProperty> Properties { get; }
        IProperty Property(string name);
    }
}
