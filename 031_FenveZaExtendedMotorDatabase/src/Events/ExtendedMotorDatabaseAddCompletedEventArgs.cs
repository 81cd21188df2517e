using System;
using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Events
{
    /// <summary>
    /// EventArgs called when the Add command has completed.
    /// </summary>
    public class ExtendedMotorDatabaseAddCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedMotorDatabaseAddCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="added">The entries that have been added.</param>
        public ExtendedMotorDatabaseAddCompletedEventArgs(IEnumerable<IDatabaseEntry> added)
        {
            // The sequence is stored without copying, so a lazy enumerable is evaluated each time
            // it is read.
            EntriesAdded = added;
        }

        /// <summary>
        /// Gets the Entries Added.
        /// </summary>
        /// <value>The entries added.</value>
        public IEnumerable<IDatabaseEntry> EntriesAdded { get; }
    }
}
