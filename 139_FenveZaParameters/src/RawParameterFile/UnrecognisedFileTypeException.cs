/*
 * Declares a custom exception type that adds no members beyond Exception.
 */
namespace FenveZa.Parameters.RawParameterFile
{
    using System;

    public class UnrecognisedFileTypeException : Exception
    {
        /// <summary>
        /// As the sole constructor, no instance carries a custom message or inner exception.
        /// </summary>
        public UnrecognisedFileTypeException()
            : base()
        { }
    }
}
