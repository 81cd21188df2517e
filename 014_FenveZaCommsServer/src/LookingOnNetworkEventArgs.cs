using System;
using System.Net.NetworkInformation;

namespace FenveZa.CommsServer
{
    /// <summary> EventArgs for LookingOnNetwork </summary>
    public class LookingOnNetworkEventArgs : EventArgs
    {
	    /// <summary>
        /// The name of the network or adapter or protocol or whatever we are looking on
        /// </summary>
        public NetworkInterface NetworkInterface { get; private set; }

        /// <summary> Constructor </summary>
        /// <param name="networkInterface"></param>
        public LookingOnNetworkEventArgs(NetworkInterface networkInterface)
        {
            // Stored without a null check. It cannot be replaced from outside after construction.
            NetworkInterface = networkInterface;
        }


    }
}
