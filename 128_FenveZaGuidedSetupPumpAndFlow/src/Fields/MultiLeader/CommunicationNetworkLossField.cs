/*
 * Names the multi-leader network loss mode field as an enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader
{
    public enum CommunicationNetworkLossField
    {
        CmdqMultiLeaderNetworkLossMode
    }
}
