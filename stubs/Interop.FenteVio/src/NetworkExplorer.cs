// Stand-in for the comms server's network explorer (COM classes CTNetworkExplorer and
// NodeConfiguration of the FenteVio type library), which cannot be had. It explores nothing: a
// scan ends at once with no nodes, and no node configuration is known.
namespace FenteVio
{
    using System.Collections;
    using System.Collections.Generic;

    public interface ICTNetworkExplorer
    {
    }

    /// <summary>Collection of nodes found by a scan.</summary>
    public interface Nodes : IEnumerable
    {
    }

    /// <summary>Collection of unconfigured nodes found by a scan.</summary>
    public interface UnconfiguredNodes : IEnumerable
    {
    }

    /// <summary>A node found by a scan.</summary>
    public interface Node : INode3
    {
    }

    public interface INodeConfiguration2 : INodeConfiguration
    {
        bool ConfigureNodeEx(string MasterMACAddress, string NodeMACAddress, bool DHCPEnabled, string NodeIPAddress, string Netmask, string Gateway, int GroupID, int NodeId, string Username, string Password);
    }

    public class CTNetworkExplorer : ICTNetworkExplorer3
    {
        private sealed class NoNodes : Nodes, UnconfiguredNodes
        {
            public IEnumerator GetEnumerator() => new List<object>().GetEnumerator();
        }

        private static readonly NoNodes None = new NoNodes();

        public bool InProgress => false;

        public Nodes Nodes => None;

        public UnconfiguredNodes UnconfiguredNodes => None;

        public enmExplorerOptions ExplorerOptions { get; set; }

        public void Stop()
        {
        }

        public enmExplorerStatus ExploreNetwork(string AdapterMACAddress, bool SearchCTNet, bool SearchEthernet, bool SearchCTNetTokenRingOnce, bool Ask1stLevelEthernetNodesForSubNodes, string EthernetGroups)
            => enmExplorerStatus.ExplorerOK;

        public enmExplorerStatus ExploreNetwork2(string AdapterMACAddress, string NetworkOrStartAddress, string NetMaskOrEndAddress, bool SearchCTNet, bool SearchEthernet, bool SearchCTNetTokenRingOnce, bool Ask1stLevelEthernetNodesForSubNodes, string EthernetGroups)
            => enmExplorerStatus.ExplorerOK;

        public void RequestNodeIdentification(string AdpaterMACAddress, string TargetAddress)
        {
        }
    }

    public class NodeConfiguration : INodeConfiguration2
    {
        public bool GetNodeConfiguration(string MasterMACAddress, string NodeMACAddress, out int Relay, out bool DHCPEnabled, out bool DHCPAcquired, out string NodeIPAddress, out string Netmask, out string Gateway, out int GroupID, out int NodeId, out string Type)
        {
            Relay = 0;
            DHCPEnabled = false;
            DHCPAcquired = false;
            NodeIPAddress = null;
            Netmask = null;
            Gateway = null;
            GroupID = 0;
            NodeId = 0;
            Type = null;
            return false;
        }

        public bool ConfigureNodeEx(string MasterMACAddress, string NodeMACAddress, bool DHCPEnabled, string NodeIPAddress, string Netmask, string Gateway, int GroupID, int NodeId, string Username, string Password) => false;
    }
}
