using System;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Enums
{
#pragma warning disable SA1602 // Enumeration items should be documented
    /// <summary>
    /// An enum that specifies if the database entry is custom or not.
    /// </summary>
    [Flags]
    public enum DatabaseEntrySpecification
    {
        /// <summary>
        /// As a Flags enum, Custom | System equals 3 and None matches neither flag.
        /// </summary>
        None = 0,
        [Description("Custom")]
        Custom = 1,
        [Description("System")]
        System = 2,
    }
#pragma warning restore SA1602 // Enumeration items should be documented
}
