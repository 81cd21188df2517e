using System;

namespace FenveZa.ExtendedMotorDatabase.Exceptions
{
    /// <summary>
    /// Thrown when an object is returned with a type that was not expected
    /// </summary>
    public class InvalidDatabaseTypeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidDatabaseTypeException"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="requestedtype">The requestedtype.</param>
        /// <param name="actualtype">The actualtype.</param>
        public InvalidDatabaseTypeException(string name, Type requestedtype, Type actualtype)
            : base("Database entry " + name
            + " is of type " + actualtype.FullName + " but type "
            + requestedtype.FullName + " was requested.")
        {
        }
    }
}
