/*
 * Names one field, DhcpEnable, which has the same name as its enum type.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader
{
    public enum DhcpEnable
    {
        DhcpEnable
    }
}
