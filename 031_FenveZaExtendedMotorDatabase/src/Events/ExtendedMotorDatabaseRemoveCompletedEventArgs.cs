using System;
using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Events
{
    /// <summary>
    /// EventArgs called when the Remove command has completed.
    /// </summary>
    public class ExtendedMotorDatabaseRemoveCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedMotorDatabaseRemoveCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="removed">The entries that have been removed.</param>
        public ExtendedMotorDatabaseRemoveCompletedEventArgs(IEnumerable<IDatabaseEntry> removed)
        {
            // The sequence is stored as given, with no copy, so later changes to the source show
            // through here.
            EntriesRemoved = removed;
        }

        /// <summary>
        /// Gets the Entries Removed.
        /// </summary>
        /// <value>The entries removed.</value>
        public IEnumerable<IDatabaseEntry> EntriesRemoved { get; }
    }
}
