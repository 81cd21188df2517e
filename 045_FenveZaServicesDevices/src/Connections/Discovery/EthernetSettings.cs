/*
 * Holds the network interfaces chosen for Ethernet discovery. AllNetworkInterfaces queries the
 * machine's interfaces again on every read.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    public class EthernetSettings : ICloneable
    {
        public List<NetworkInterface> NetworkInterfaces { get; set; }
        public List<NetworkInterface> AllNetworkInterfaces { get { return NetworkInterface.GetAllNetworkInterfaces().ToList(); } }

        public EthernetSettings()
        {
            this.NetworkInterfaces = new List<NetworkInterface>();
        }

        #region ICloneable Members

        public object Clone()
        {
            // This is a shallow copy, so the clone refers to the same NetworkInterfaces list
            // object.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
