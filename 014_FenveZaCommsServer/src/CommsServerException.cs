/*
 * Declares the comms server's exception type, whose constructors pass message, inner exception or
 * serialization data unchanged to the base Exception.
 */
using System;

namespace FenveZa.CommsServer
{
    [Serializable]
    public class CommsServerException : Exception
    {
        public CommsServerException()
        {
        }

        public CommsServerException(string message) : base(message)
        {
        }

        public CommsServerException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data when the [Serializable] type is
        /// deserialized.
        /// </summary>
        protected CommsServerException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
