/*
 * Declares the internal members the connection manager calls on every connection it caches, by
 * casting an IConnection to this base: status push, cloning and comms-loss suppression.
 */
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Parameters;
using System.ComponentModel.Composition;

namespace FenveZa.Services.Connections.ConnectionManager
{
    internal abstract class ConnectionBase
    {
        internal abstract void SetConnectionStatus(ConnectionStatus newStatus);

        internal abstract IConnection Clone();

        internal abstract void SuppressCommsLossNotification(int duration);
    }
}
