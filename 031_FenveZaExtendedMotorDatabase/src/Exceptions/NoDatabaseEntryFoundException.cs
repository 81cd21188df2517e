using System;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Exceptions
{
    /// <summary>
    /// Thrown when a failure occurs to find a corresponding match to the criteria specified in a <see cref="IDatabaseEntry"/>
    /// </summary>
    public class NoDatabaseEntryFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoDatabaseEntryFoundException"/> class.
        /// </summary>
        /// <param name="name">The name</param>
        public NoDatabaseEntryFoundException(string name) :
            base("There was no database entry found for " + name)
        {
        }
    }
}
