/*
 * Holds the single no-flow switch delay setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.NoFlow
{
    public enum NoFlowFlowSwitchField
    {
        CmdqNoFlowSwitchDelay,
    }
}
