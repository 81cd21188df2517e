/*
 * Names the IP address and subnet mask settings.
 */
namespace RENLEZA.Aoi.Fields.F600.MultiLeader
{
    public enum IpConfigurationField
    {
        IpAddress,
        SubnetMask,
    }
}
