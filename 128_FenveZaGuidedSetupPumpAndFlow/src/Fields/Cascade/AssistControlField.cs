/*
 * Names the single cascade assist control mode field as an enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cascade
{
    public enum AssistControlField
    {
        CmdqAssistControlMode
    }
}
