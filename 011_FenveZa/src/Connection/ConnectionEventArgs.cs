/*
 * Event data for connection events: carries the IConnection involved, which only the constructor
 * sets.
 */
using System;
// ReSharper disable once CheckNamespace
namespace FenveZa.Connection
{
    
    public class ConnectionEventArgs : EventArgs
    {
        public IConnection Connection { get; private set; }

        public ConnectionEventArgs(IConnection connection)
        {
            this.Connection = connection;
        }
    }
}
