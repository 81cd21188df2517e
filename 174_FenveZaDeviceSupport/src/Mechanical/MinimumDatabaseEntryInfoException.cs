using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Database entry misses minimum info.
    /// </summary>
    public class MinimumDatabaseEntryInfoException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumDatabaseEntryInfoException"/> class.
        /// </summary>
        /// <param name="minimumitems">items that are missing.</param>
        public MinimumDatabaseEntryInfoException(IEnumerable<string> minimumitems) : base("Not enough information supplied for database entry " + minimumitems.Aggregate((i, j) => i + "," + j))
        {
        }
    }
}
