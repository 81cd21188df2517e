/*
 * Holds the single pipe fill mode setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum PipeFillingModeField
    {
        CmdqPipeFillMode,
    }
}
