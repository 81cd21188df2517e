using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// This defines the behavior required of a database object
    /// that can be added as properties to a DatabaseObject.
    /// </summary>
    internal interface IGroup : IPropertyAccessor
    {
        /// <summary>
        /// Returns the name of this group.
        /// </summary>
        string Name { get; }
    }
}
