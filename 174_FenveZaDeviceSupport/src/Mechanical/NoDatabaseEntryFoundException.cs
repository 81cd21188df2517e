using System;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// No database entry found exception.
    /// </summary>
    public class NoDatabaseEntryFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoDatabaseEntryFoundException"/> class.
        /// </summary>
        /// <param name="name">name of the device type or device.</param>
        public NoDatabaseEntryFoundException(string name) : base("There was no database entry found for " + name)
        {
        }
    }
}
