/*
 * Event data carrying one CommsAddress, set once by the constructor and read-only to subscribers
 * afterwards.
 */
using System;
using FenveZa.Connection;

namespace FenveZa.Services.Devices.Connections
{
	public class UpdatedConnectionEventArgs : EventArgs
	{
		public UpdatedConnectionEventArgs (CommsAddress newConnection)
		{
			this.NewConnectionAddress = newConnection;
		}

		public CommsAddress NewConnectionAddress { get; private set; }
	}
}
