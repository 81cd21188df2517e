/*
 * Names the pipe fill maximum time and preset reference 4.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum PipeFillingField
    {
        CmdqPipeFillMaxTime,
        PresetReference4,
    }
}
