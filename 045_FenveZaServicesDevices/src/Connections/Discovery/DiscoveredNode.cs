/*
 * Base for discovered drives and options. The constructor rejects a null settings object, so
 * Settings is never null on any instance.
 */
using System;
using FenveZa.Connection;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    public abstract class DiscoveredNode
    {
        public ConnectionSettings Settings { get; private set; }

        protected DiscoveredNode(ConnectionSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            this.Settings = settings;
        }
    }
}
