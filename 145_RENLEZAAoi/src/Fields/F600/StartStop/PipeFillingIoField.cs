/*
 * Holds the single flow switch input setting name for pipe filling.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum PipeFillingIoField
    {
        CmdqFlowSwitchInput,
    }
}
