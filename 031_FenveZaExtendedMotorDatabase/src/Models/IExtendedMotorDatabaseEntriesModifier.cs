using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models
{
    /// <summary>
    /// Models an unordered collection of <see cref="IDatabaseEntry" />
    /// </summary>
    public interface IExtendedMotorDatabaseEntriesModifier : IExtendedMotorDatabaseEntries, IList<IDatabaseEntry>
    {
        /// <summary>
        /// Adds a range of <see cref="IDatabaseEntry" /> to the collection
        /// </summary>
        /// <param name="entries">The entries to add.</param>
        void AddRange(IEnumerable<IDatabaseEntry> entries);
    }
}
