/*
 * Holds the single multi-leader network loss mode setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.MultiLeader
{
    public enum CommunicationNetworkLossField
    {
        CmdqMultiLeaderNetworkLossMode,
    }
}
