/*
 * Holds the single pipe fill threshold setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum PipeFillingFillThresholdUuField
    {
        CmdqPipeFillThresholdUu,
    }
}
