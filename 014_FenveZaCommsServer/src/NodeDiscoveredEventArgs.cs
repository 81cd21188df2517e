using System;


namespace FenveZa.CommsServer
{
    /// <summary>
    /// Event args for obtaining the DiscoveredNode object when a node is discovered during a call to NetworkExplorer
    /// </summary>
    public class NodeDiscoveredEventArgs : EventArgs
    {
        public DiscoveredNode Node { get; set; }

        /// <summary>
        /// Carries the node found during a network search to NodeDiscovered handlers.
        /// </summary>
        public NodeDiscoveredEventArgs(DiscoveredNode TheNode)
        {
            Node = TheNode;
        }
    }
}
