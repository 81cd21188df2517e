#pragma warning disable SA1400
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.ExtendedMotorDatabase.Exceptions
{
    /// <summary>
    /// Thrown when an attempt is made to add an incomplete entry
    /// </summary>
    /// <remarks>
    /// This exception should be thrown when the minimum entry parameters (e.g. Stack Information) are missed out
    /// </remarks>
    public class MinimumDatabaseEntryInfoException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumDatabaseEntryInfoException"/> class.
        /// </summary>
        /// <param name="minimumitems">The minimum entry items that must be supplied</param>
        public MinimumDatabaseEntryInfoException(IEnumerable<string> minimumitems)
            : base("Not enough information supplied for database entry " + minimumitems.Aggregate((i, j) => i + "," + j))
        {
        }
    }
}
