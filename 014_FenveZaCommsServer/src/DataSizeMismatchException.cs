/*
 * Exception reporting a size mismatch, with the expected and actual sizes kept as properties.
 * Constructors taking sizes also format them into the message: (4, 2) gives "Data Size Mismatch.
 * Expected: 4, Actual 2", and ("Header", 4, 2) gives "Header. Expected: 4, Actual 2". Constructors
 * without sizes leave both properties at zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace FenveZa.CommsServer
{
    [Serializable]
    public class DataSizeMismatchException : Exception
    {
        public DataSizeMismatchException () { }

        public DataSizeMismatchException (string message) : base (message) { }

        public DataSizeMismatchException (string message, Exception inner) : base (message, inner) { }

        public DataSizeMismatchException (int expectedSize, int actualSize)
            : this (string.Format ("Data Size Mismatch. Expected: {0}, Actual {1}", expectedSize, actualSize))
        {
            ExpectedSize = expectedSize;
            ActualSize = actualSize;
        }

        public DataSizeMismatchException (string message, int expectedSize, int actualSize)
            : this (string.Format ("{0}. Expected: {1}, Actual {2}", message, expectedSize, actualSize))
        {
            ExpectedSize = expectedSize;
            ActualSize = actualSize;
        }

        public DataSizeMismatchException (int expectedSize, int actualSize, Exception inner)
            : this (string.Format ("Data Size Mismatch. Expected: {0}, Actual {1}", expectedSize, actualSize), inner)
        {
            ExpectedSize = expectedSize;
            ActualSize = actualSize;
        }

        public DataSizeMismatchException (string message, int expectedSize, int actualSize, Exception inner)
            : this (string.Format ("{0}. Expected: {1}, Actual {2}", message, expectedSize, actualSize), inner)
        {
            ExpectedSize = expectedSize;
            ActualSize = actualSize;
        }

        /// <summary>
        /// Restores only base-class state from info; ExpectedSize and ActualSize keep their default
        /// of zero here.
        /// </summary>
        protected DataSizeMismatchException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        { }

        public int ExpectedSize { get; private set; }
        public int ActualSize { get; private set; }
    }
}
