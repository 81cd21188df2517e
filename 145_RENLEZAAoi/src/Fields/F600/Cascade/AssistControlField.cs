/*
 * Holds the single assist control mode setting name for cascade.
 */
namespace RENLEZA.Aoi.Fields.F600.Cascade
{
    public enum AssistControlField
    {
        CmdqAssistControlMode,
    }
}
