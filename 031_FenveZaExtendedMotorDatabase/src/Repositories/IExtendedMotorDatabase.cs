using FenveZa.ExtendedMotorDatabase.Events;
using FenveZa.ExtendedMotorDatabase.Models;
using System;
using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Repositories
{
    /// <summary>
    /// Repository of motor entries, built from system data and a custom-entry JSON file. Call
    /// Initialize before using Entries, adding or removing entries, or checking for duplicates.
    /// </summary>
    public interface IExtendedMotorDatabase
    {
        /// <summary>
        /// Initializes an instance of the class synchronously.
        /// </summary>
        /// <param name="systemPath">Path to find all required data about the system editor.</param>
        /// <param name="customPath">Path to find the custom entries JSON file.</param>
        void Initialize(string systemPath, string customPath);

        /// <summary>
        /// List of entries available in the database.
        /// </summary>
        IExtendedMotorDatabaseEntries Entries { get; }

        /// <summary>
        /// Adds custom entries to the database.
        /// </summary>
        /// <param name="customEntries">Entries to be added to the database.</param>
        void AddCustomEntries(IEnumerable<IDatabaseEntry> customEntries);

        /// <summary>
        /// Removes custom entries from the database.
        /// </summary>
        /// <param name="customEntries">Entries to be removed from the database.</param>
        void RemoveCustomEntries(IEnumerable<IDatabaseEntry> customEntries);

        /// <summary>
        /// Finds any potential duplicate entries within the database
        /// </summary>
        /// <param name="entries">Entries to check</param>
        /// <returns>List of entries that could be classed as duplicates</returns>
        IEnumerable<IDatabaseEntry> ListDuplicates(IEnumerable<IDatabaseEntry> entries);

        /// <summary>
        /// Occurs when the adding of custom entries is completed.
        /// </summary>
        event EventHandler<ExtendedMotorDatabaseAddCompletedEventArgs> OnAddCompleted;


        /// <summary>
        /// Occurs when the removal of custom entries is completed.
        /// </summary>
        event EventHandler<ExtendedMotorDatabaseRemoveCompletedEventArgs> OnRemoveCompleted;
    }
}
