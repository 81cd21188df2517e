/*
 * Holds the single flow switch input setting name for no-flow.
 */
namespace RENLEZA.Aoi.Fields.F600.NoFlow
{
    public enum NoFlowFlowSwitchIoField
    {
        CmdqFlowSwitchInput,
    }
}
