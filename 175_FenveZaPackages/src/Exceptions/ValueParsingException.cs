using System;
using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an invalid inputted value is encountered.
/// </summary>
public class ValueParsingException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception logs. Parse failures use the message-only
    /// form and are not logged.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public ValueParsingException() { }
    public ValueParsingException(string message) : base(message) { }
    public ValueParsingException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
