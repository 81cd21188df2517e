using System;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Exception raised when the settings schema version does not match the expected version.
    /// </summary>
    public class UnknownSchemaException : System.Exception
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public UnknownSchemaException()
        {
        }
    }
}
