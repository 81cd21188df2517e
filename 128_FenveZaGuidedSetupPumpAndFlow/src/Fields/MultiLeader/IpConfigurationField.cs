/*
 * Names the IP address and subnet mask fields for multi-leader setup.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader
{
    public enum IpConfigurationField
    {
        IpAddress,
        SubnetMask
    }
}
