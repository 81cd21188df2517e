/*
 * Event data that carries a discovered drive and a flag telling whether it is newly discovered;
 * only the constructor sets the two values.
 */
using System;

namespace FenveZa.Services.Discovery
{
    public class DiscoveredNodeEventArgs : EventArgs
    {
        public IDiscoveredAndMonitoredDrive Node { get; private set; }

        public bool NewlyDiscovered { get; private set; }

        public DiscoveredNodeEventArgs(IDiscoveredAndMonitoredDrive node, bool newDiscovery)
        {
            this.Node = node;
            this.NewlyDiscovered = newDiscovery;
        }
    }

}
