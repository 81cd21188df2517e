/*
 * Declares two exception types that derive directly from System.Exception and add no members of
 * their own, so callers can catch each one separately by type.
 */
using System;

namespace FenveZa.Connection
{
    /// <summary>
    /// Each constructor only forwards its arguments to the matching System.Exception constructor.
    /// </summary>
    public class NoCommsAddressSetException : System.Exception
    {
        public NoCommsAddressSetException()
            : base()
        {
        }

        public NoCommsAddressSetException(string message)
            : base(message)
        {
        }

        public NoCommsAddressSetException(string message, Exception inner)
            : base(message, inner)
        {
        }

    }
    public class NoConnectionAvailableException : System.Exception
    {
        public NoConnectionAvailableException()
            : base()
        {
        }

        public NoConnectionAvailableException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The inner exception becomes InnerException, so the underlying failure stays reachable
        /// from this wrapper.
        /// </summary>
        public NoConnectionAvailableException(string message, Exception inner)
            : base(message, inner)
        {
        }

    }
} // End namespace
