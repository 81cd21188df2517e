/*
 * Names the multi-leader node ID field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader
{
    public enum PumpNodeIdField
    {
        CmdqMultiLeaderNodeId
    }
}
