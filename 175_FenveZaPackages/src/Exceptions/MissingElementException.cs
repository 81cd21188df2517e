using System;
using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an XML element is missing a required child element.
/// </summary>
public class MissingElementException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception logs. ParsingUtility uses the
    /// message-only form, which does not log.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public MissingElementException() { }
    public MissingElementException(string message) : base(message) { }
    public MissingElementException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
