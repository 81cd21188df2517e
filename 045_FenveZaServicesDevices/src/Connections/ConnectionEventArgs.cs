using System;
using FenveZa.Connection;

namespace FenveZa.Services.Devices.Connections
{
    /// <summary>
    /// Event data naming the connection that was added or removed.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// The connection that has been added or removed
        /// </summary>
        public IConnection Connection { get; private set; }

        public ConnectionEventArgs(IConnection connection)
        {
            this.Connection = connection;
        }
    }
}
