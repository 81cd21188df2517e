using FenveZa.ExtendedMotorDatabase.Models.Database;
using System;
using System.Collections.Generic;

namespace FenveZa.ExtendedMotorDatabase.Repositories
{
    /// <summary>
    /// Builds the motor database from entries for a given scheme number and data version.
    /// Initialize sets the system and custom paths; loadData is false by default, so by default no
    /// data is loaded at that point.
    /// </summary>
    public interface IExtendedMotorDatabaseBuilder
    {
        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        /// <param name="systemPath">The system path.</param>
        /// <param name="customPath">The custom path.</param>
        /// <param name="loadData">Flag indicating whether to load data during initialization.</param>
        void Initialize(string systemPath, string customPath, bool loadData = false);

        /// <summary>
        /// Builds the database using the specified entries.
        /// </summary>
        /// <param name="entries">The entries to build the database.</param>
        /// <param name="scheme">The scheme number.</param>
        /// <param name="dataVersion">The data version.</param>
        void BuildDatabase(IEnumerable<IDatabaseEntry> entries, int scheme, Version dataVersion);
    }
}
