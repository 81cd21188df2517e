/*
 * Uses the same member names as the cascade sequencing enum: assist delays, band and alternation
 * time.
 */
namespace RENLEZA.Aoi.Fields.F600.MultiLeader
{
    public enum SequencingField
    {
        CmdqAddAssistDelay,
        CmdqAddAssistBand,
        CmdqRemoveAssistDelay,
        CmdqAlternationTime,
    }
}
