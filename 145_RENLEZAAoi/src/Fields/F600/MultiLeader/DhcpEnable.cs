/*
 * Holds the single DHCP enable setting name for multi-leader.
 */
namespace RENLEZA.Aoi.Fields.F600.MultiLeader
{
    public enum DhcpEnable
    {
        DhcpEnable,
    }
}
