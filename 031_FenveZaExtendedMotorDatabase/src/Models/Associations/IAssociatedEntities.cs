using System.Collections.Generic;

namespace FenveZa.ExtendedMotorDatabase.Models.Associations
{
    /// <summary>
    /// Models a list of associated entities, i.e. entities/components of this entity
    /// </summary>
    public interface IAssociatedEntities
    {
        /// <summary>
        /// Gets the associated entity identifiers.
        /// </summary>
        /// <value>The associated entity identifiers</value>
        IList<string> AssociatedEntityIdentifiers { get; }
    }
}
