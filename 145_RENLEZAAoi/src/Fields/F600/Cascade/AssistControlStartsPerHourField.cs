/*
 * Names the assist starts-per-hour limit and its limit action.
 */
namespace RENLEZA.Aoi.Fields.F600.Cascade
{
    public enum AssistControlStartsPerHourField
    {
        CmdqAssistStartsPerHourLimit,
        CmdqAssistStartsPerHrLimitAction,
    }
}
