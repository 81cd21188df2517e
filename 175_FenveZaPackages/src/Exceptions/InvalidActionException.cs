using System;

using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an invalid Action element is encountered.
/// </summary>
public class InvalidActionException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception logs. The other two constructors never
    /// write to the log.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public InvalidActionException() { }
    public InvalidActionException(string message) : base(message) { }
    public InvalidActionException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
