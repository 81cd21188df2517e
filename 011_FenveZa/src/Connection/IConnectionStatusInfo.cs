/*
 * Exposes a connection's current status and an event raised when that status changes.
 */
using System;

namespace FenveZa.Connection
{
    public interface IConnectionStatusInfo
    {
        ConnectionStatus Status { get; }

        event EventHandler<ConnectionStatusChangedEventArgs> StatusChanged;
    }
}
