using FenveZa.Connection;
using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Exception thrown if there's a problem trying to identify a device.
    /// </summary>
    public class CanIdentifyException : Exception
    {
        public CanIdentifyException(string message) : base(message) { }

        public CanIdentifyException(CommsAddress commsAddress, string message) : this(message)
        {
            this.CommsAddress = commsAddress;
        }

        /// <summary>
        /// Private and read only from this class.
        /// </summary>
        private CommsAddress CommsAddress { get; }
    }
}
