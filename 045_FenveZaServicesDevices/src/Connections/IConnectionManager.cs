/*
 * Declares a service that hands out IConnection objects built from ConnectionSettings and an
 * InitialConnectionState, acts on connections by CommsAddress, and raises ConnectionAdded and
 * ConnectionRemoved with the affected IConnection as event data.
 */
using System;
using FenveZa.CommsServer;
using FenveZa.Services.Devices;

using FenveZa.Connection;
using FenveZa.Identification;

namespace FenveZa.Connection
{
   public interface IConnectionManager
   {
      IConnection GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState);

      IConnection GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState, ConnectionOptions connectionOptions);

      /// <summary>
      /// The fullest overload: it adds ConnectionOptions flags and a node identification to the
      /// settings and initial state that the shorter overloads take.
      /// </summary>
      IConnection GetConnection(ConnectionSettings settings, InitialConnectionState initialConnectionState, ConnectionOptions connectionOptions, ICommsNodeIdentification identifier);


      void DisconnectAllConnections(CommsAddress address);

      void ConnectAllConnections(CommsAddress address);


      event EventHandler<ConnectionEventArgs> ConnectionAdded;

      event EventHandler<ConnectionEventArgs> ConnectionRemoved;

      void UpdateConnectionSettings(CommsAddress oldAddress, CommsAddress newAddress);

      int GetNumberOfActiveConnections(CommsAddress address);

      void SuppressCommsLossNotification(CommsAddress address, int duration);


      int MonitorCommsLostHoldoff { get; set; }

      CommunicationsTimeouts DefaultTimeouts { get; set; }

      int TimeoutExtension { get; set; }
   }
}
