using System;

namespace FenveZa.ExtendedMotorDatabase.Exceptions
{
    /// <summary>
    /// Thrown when an attempt is made to modify a property that is not available for editing
    /// </summary>
    public class SystemEntryEditNotAllowedException : Exception
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="SystemEntryEditNotAllowedException"/> class.
        /// </summary>
        /// <param name="propertyname">The property name we tried to edit</param>
        public SystemEntryEditNotAllowedException(string propertyname)
            : base("Editing of " + propertyname + " is not allowed on non custom entries")
        {
        }
    }
}
