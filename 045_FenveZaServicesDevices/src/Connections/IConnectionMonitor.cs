/*
 * Declares a disposable watcher over one ConnectionSettings that is started and stopped, and
 * raises ConnectionStatusChanged.
 */
using System;
using FenveZa.Connection;
using FenveZa.CommsServer;

namespace FenveZa.Connection
{
    public interface IConnectionMonitor : IDisposable
    {
        void Start();

        void Stop();

        bool IsMonitoring { get; }

        ConnectionStatus Status {get;}

        ConnectionSettings Settings { get; }

        event EventHandler ConnectionStatusChanged;
    }
}
