/*
 * Holds the single multi-leader node ID setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.MultiLeader
{
    public enum PumpNodeIdField
    {
        CmdqMultiLeaderNodeId,
    }
}
