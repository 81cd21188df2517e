/*
 * Exception raised when a database entry is requested as one type but stored as another.
 */
using System;

namespace FenveZa.DeviceSupport.Mechanical
{
    public class InvalidDatabaseTypeException : Exception
    {
        /// <summary>
        /// FullName is read from both types, so neither may be null. The message names actualtype
        /// before requestedtype.
        /// </summary>
        public InvalidDatabaseTypeException(string name, Type requestedtype, Type actualtype)
            : base("Database entry " + name + " is of type " + actualtype.FullName + " but type " + requestedtype.FullName + " was requested.")
        {
        }
    }
}
