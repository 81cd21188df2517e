using System;
using FenveZa.Connection;

namespace FenveZa.Parameters
{
    /// <summary>
    ///  Exception raised if an invalid parameter file format is detected.
    ///  This is typically when a parameter file being saved specifies a version that is no longer supported.
    /// </summary>
    public class ParameterFileVersionException : Exception
    {
        /// <summary>
        ///  Gets the CommsProtocol.
        /// </summary>
        public Protocol CommsProtocol
        {
            // Set only by the protocol constructor; the message-only constructor leaves it at its
            // default.
            get;
        }

        /// <summary>
        ///  Initialises a new instance of the <see cref="ParameterFileVersionException" /> class.
        /// </summary>
        /// <param name="protocol"> The unsupported protocol version. </param>
        /// <param name="message"> The error message. </param>
        public ParameterFileVersionException(Protocol protocol, string message) : this(message)
        {
            // The message is passed to the base first, and the protocol is stored afterwards.
            CommsProtocol = protocol;
        }

        /// <summary>
        ///  Initialises a new instance of the <see cref="ParameterFileVersionException" /> class.
        /// </summary>
        /// <param name="message"> The error message. </param>
        public ParameterFileVersionException(string message) : base(message)
        {
        }
    }
}
