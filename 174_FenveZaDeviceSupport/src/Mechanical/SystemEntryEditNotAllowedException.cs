using System;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Exception for when a entry edit is not allowed [host only has read rights].
    /// </summary>
    public class SystemEntryEditNotAllowedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemEntryEditNotAllowedException"/> class.
        /// </summary>
        /// <param name="propertyname">The name of the property being edited.</param>
        public SystemEntryEditNotAllowedException(string propertyname) : base("Editing of " + propertyname + " is not allowed on non custom entries")
        {
        }
    }
}
