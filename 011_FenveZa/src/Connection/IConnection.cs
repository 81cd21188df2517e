using System;
using FenveZa.Parameters.Values;

namespace FenveZa.Connection
{
    /// <summary>
    /// A live connection to a device: values, identification, monitoring and operations, started
    /// with Go and ended with Stop or Terminate.
    /// </summary>
    public interface IConnection : ICommsValueProvider, IDisposable
    {
        ConnectionSettings Settings { get; }

        /// <summary>
        /// The connection this one goes through, or null.
        /// </summary>
        IConnection Parent { get; }

        bool IsOnline { get; }

        ConnectionStatus Go();

        ConnectionStatus Go(ConnectionSettings settings);

        ConnectionStatus Stop();

        ConnectionStatus Terminate();
    }
}
