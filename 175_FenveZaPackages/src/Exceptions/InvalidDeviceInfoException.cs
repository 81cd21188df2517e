using System;

using NLog;

namespace FenveZa.Packages.Exceptions;

/// <summary>
/// Exception thrown when an invalid DeviceInfo element is encountered.
/// </summary>
public class InvalidDeviceInfoException : Exception
{
    /// <summary>
    /// Only the constructor that takes an inner exception logs. The message-only and empty
    /// constructors stay silent.
    /// </summary>
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public InvalidDeviceInfoException() { }
    public InvalidDeviceInfoException(string message) : base(message) { }
    public InvalidDeviceInfoException(string message, Exception innerException) : base(message, innerException)
    {
        Logger.Error(message, innerException);
    }
}
