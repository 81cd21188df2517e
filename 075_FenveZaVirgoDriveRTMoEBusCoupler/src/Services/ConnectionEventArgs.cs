/*
 * Event arguments that carry the IConnection passed to ConnectionEstablished subscribers.
 */
using System;
using FenveZa.Connection;

namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.Services
{
    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; }
    }
}
