/*
 * Names the cascade assist starts-per-hour limit field and its limit action field.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cascade
{
    public enum AssistControlStartsPerHourField
    {
        CmdqAssistStartsPerHourLimit,
        CmdqAssistStartsPerHrLimitAction
    }
}
