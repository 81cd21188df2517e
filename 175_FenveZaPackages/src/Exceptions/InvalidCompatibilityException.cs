using System;

using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an invalid Compatibility element is encountered.
/// </summary>
class InvalidCompatibilityException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception writes a log entry. The factory uses the
    /// message-only form.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public InvalidCompatibilityException() { }
    public InvalidCompatibilityException(string message) : base(message) { }
    public InvalidCompatibilityException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
