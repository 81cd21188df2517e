using System;

using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an XML element is missing a required attribute.
/// </summary>
public class MissingAttributeException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception logs. ParsingUtility throws the
    /// message-only form, which is not logged.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public MissingAttributeException() { }
    public MissingAttributeException(string message) : base(message) { }
    public MissingAttributeException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
