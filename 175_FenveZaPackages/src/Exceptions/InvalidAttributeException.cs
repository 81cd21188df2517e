using System;

using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an invalid Attribute element is encountered.
/// </summary>
public class InvalidAttributeException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception logs. The other constructors throw
    /// without any log entry.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public InvalidAttributeException() { }
    public InvalidAttributeException(string message) : base(message) { }
    public InvalidAttributeException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
