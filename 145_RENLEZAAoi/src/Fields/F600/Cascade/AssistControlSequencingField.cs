/*
 * Names the add-assist delay and band, remove-assist delay and alternation time.
 */
namespace RENLEZA.Aoi.Fields.F600.Cascade
{
    public enum AssistControlSequencingField
    {
        CmdqAddAssistDelay,
        CmdqAddAssistBand,
        CmdqRemoveAssistDelay,
        CmdqAlternationTime,
    }
}
